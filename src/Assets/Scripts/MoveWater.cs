using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class MoveWater : MonoBehaviour
{
	private float y;
	public int X;
	public int Z;

	public virtual void Awake()
	{
		y = ((Component)this).transform.position.y;
	}

	public virtual void Update()
	{
		if ((bool)(UnityEngine.Object)CameraMove.t)
		{
			((Component)this).renderer.enabled = MUI_data.Get(eCheck.waterToggle);
			if (((Component)this).renderer.enabled)
			{
				float x = CameraMove.t.position.x;
				float z = CameraMove.t.position.z;
				int num = (int)(x / 10f);
				int num2 = (int)(z / 10f);
				if (X != num || Z != num2)
				{
					X = num;
					Z = num2;
					((Component)this).transform.position = new Vector3((float)(X * 10), y, (float)(Z * 10 + 50));
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}
