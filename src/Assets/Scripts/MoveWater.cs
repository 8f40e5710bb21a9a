/*
 * Keeps the water under the camera by snapping it to a 10-unit grid, and shows it only while the
 * water setting is on.
 */
using System;
using UnityEngine;

[Serializable]
public class MoveWater : MonoBehaviour
{
	private float y;
	public int X;
	public int Z;

	public virtual void Awake()
	{
		y = transform.position.y;
	}

	public virtual void Update()
	{
		if (CameraMove.t)
		{
			renderer.enabled = MUI_data.Get(eCheck.waterToggle);
			if (renderer.enabled)
			{
				float x = CameraMove.t.position.x;
				float z = CameraMove.t.position.z;
				int newX = (int)(x / 10f);
				int newZ = (int)(z / 10f);
				if (X != newX || Z != newZ)
				{
					X = newX;
					Z = newZ;
					// A camera at x 37, z 123 gives cell 3, 12 and position 30, y, 170.
					transform.position = new Vector3((float)(X * 10), y, (float)(Z * 10 + 50));
				}
			}
		}
	}
}
