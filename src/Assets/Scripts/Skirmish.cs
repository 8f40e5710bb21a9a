/*
 * Raises the static skirmish flag while this object exists.
 */
using UnityEngine;

[System.Serializable]
public class Skirmish : MonoBehaviour
{
	[System.NonSerialized]
	public static bool skirmish;

	public virtual void Awake()
	{
		skirmish = true;
	}

	public virtual void OnDestroy()
	{
		skirmish = false;
	}
}
