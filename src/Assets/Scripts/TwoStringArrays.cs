/*
 * Serializable pair holding the two given string arrays by reference.
 */
using System;
using UnityEngine;

[Serializable]
public class TwoStringArrays
{
	public string[] array1;
	public string[] array2;

	public TwoStringArrays(string[] arr1, string[] arr2)
	{
		this.array1 = arr1;
		this.array2 = arr2;
	}
}
