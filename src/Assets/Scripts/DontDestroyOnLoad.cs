/*
 * Keeps the attached game object alive across scene loads, starting from Start.
 */
using System;
using UnityEngine;

[Serializable]
public class DontDestroyOnLoad : MonoBehaviour
{
	public DontDestroyOnLoad()
	{
	}

	public virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
}
