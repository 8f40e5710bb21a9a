/*
 * Maps a base material to its green or red variant by matching index in parallel arrays, via the
 * static instance; unknown materials return unchanged.
 */
using UnityEngine;

public class ChangeMaterial : MonoBehaviour
{
	public Material[] @base, green, red;

	static public ChangeMaterial instance;

	public virtual void Awake () 
	{
		instance = this;
	}
	
	static public Material GetGreen (Material m)
	{
		return instance.Get (m, instance.green);
	}

	static public Material GetRed (Material m)
	{
		return instance.Get (m, instance.red);
	}

	public virtual Material Get (Material m, Material[] arr)
	{
		for (int i=0; i<@base.Length; i++)
			if (@base[i] == m) return arr[i];
		return m;
	}
}
