/*
 * Holds one serializable change to a named integer parameter: the name, whether to set or add, and
 * the value.
 */
using System;
using UnityEngine;

[Serializable]
public class SetSaveGameDBParam
{
	public string param;
	public SetSaveGameDBParam.Operation operation;
	public int val;

	public SetSaveGameDBParam()
	{
	}

	public SetSaveGameDBParam(string _param, SetSaveGameDBParam.Operation _operation, int _val)
	{
		param = _param;
		operation = _operation;
		val = _val;
	}

	[Serializable]
	public enum Operation
	{
		Set = 0,
		Add = 1,
	}
}
