/*
 * Keeps a camera orbiting a pivot transform: drag input shifts a target point inside x/z bounds,
 * Update lerps the pivot toward it, and Clamp sets the camera's pitch and distance from the zoom
 * value. Static fields let other code call LookAt, SavePos and RestorePos through the one instance
 * stored in Awake. Start delays eight frames, then replaces the initial bounds with unit-based or
 * fixed menu bounds.
 */
using UnityEngine;
using System.Collections;

public class CameraMove : MonoBehaviour 
{
	static public Transform t, tp;
	static public Vector3 moveToPos;
	public float y = 3, newY = 3;
	public Transform pivot;
	public bool menu;
	public Transform compass;

	static Vector3 min, max;
	static CameraMove instance;
	static public float zoom = 0.5f;
	static public bool locZoom;

	private float damper = 9;

	static Vector3 savePos;

	public virtual void Awake () 
	{
		instance = this;
		zoom = 0.3f;
		GameObject go = GameObject.Find("LookHere");
		if (go)
		{
			pivot.position = go.transform.position;
			Destroy(go);
		}

		// Initial bounds are a 100 by 100 square in x/z centred on the pivot, used until Start
		// recomputes them.
		min = pivot.position - new Vector3 (50, 0, 50);
		max = pivot.position + new Vector3 (50, 0, 50);

		t=transform;
		tp=pivot.transform;
		moveToPos = pivot.position;

		MUI_Input.SetCamera (GetComponent (typeof(Camera)) as Camera);
		Clamp ();
	}

	public virtual void RotateCamera ()
	{
		pivot.Rotate (0, 45, 0);
		compass.Rotate(0, 0, 45);
	}

	public virtual void RotateCameraL ()
	{
		pivot.Rotate (0, -45, 0);
		compass.Rotate(0, 0, -45);
	}

	public virtual IEnumerator Start () 
	{
		yield return null;
		yield return null;
		yield return null;

		yield return null;
		yield return null;
		yield return null;

		yield return null;
		yield return null;

		if (menu) UpdateBoundariesMenu ();
		else UpdateBoundaries ();
		Clamp ();
	}

	static public void LookAt (Vector3 pos)
	{
		moveToPos = pos;
		instance.newY = pos.y;
		// A damper of 3 makes the lerp slower than the value of 9 set while dragging.
		instance.damper = 3;
		instance.Clamp ();
	}

	static public void SavePos () { savePos = moveToPos; }
	static public void RestorePos ()
	{
		moveToPos = savePos;
		instance.damper = 3;
	}

	public virtual void Update () 
	{
		if (LockCameraMove.activated) return;

		if (!Dialogue.IsOpen ())
		{
			if (MUI_Input.drag && !BuildBaseWindow.drag)
			{
				damper = 9;
				// Pan speed per pixel grows with zoom: with height 1000 and zoom 0.3, (9 + 7.5) /
				// 1000 * 1.5 gives about 0.025 units per pixel.
				float sp = (9f + zoom*25) / MUI_Screen.height;
				sp *= 1.5f;
				moveToPos -= MUI_Input.vDrag.x * sp * pivot.right;
				moveToPos -= MUI_Input.vDrag.y * sp * pivot.forward;
				newY = Map.GetHMax (pivot.position, 15);
				moveToPos.x = Mathf.Clamp (moveToPos.x, min.x, max.x);
				moveToPos.z = Mathf.Clamp (moveToPos.z, min.z, max.z);
			}
			if (MUI_Input.zoom && !locZoom)
			{
				zoom -= MUI_Input.zoomVal*0.2f;
				Clamp ();
			}
		}
		// Height moves at most 0.9 per frame toward newY and stops once within 1 unit of it.
		if (y > newY + 1) y -= Mathf.Min (0.9f, Time.deltaTime*9);
		else if (y < newY - 1) y += Mathf.Min (0.9f, Time.deltaTime*9);
		moveToPos.y = y;
		// The lerp runs only while the camera's parent is more than 0.1 units (squared 0.01) from
		// the target.
		if ((t.parent.position - moveToPos).sqrMagnitude > 0.01f)
			pivot.position = Vector3.Lerp (pivot.position, moveToPos, Time.deltaTime*damper);
	}

	public virtual void Clamp ()
	{
		zoom = Mathf.Clamp (zoom, 0, 1);
		if (MUI_data.Get (eCheck.busyMenu))
		{
			// With busyMenu set, zoomSoldiers is true only at zoom 0.3 or less and zoomNoIcons is
			// always false.
			MUI_data.Set ((int)eCheck.zoomSoldiers, (zoom > 0.3f) ? false : true);
			MUI_data.Set ((int)eCheck.zoomNoIcons, false);
		}
		else
		{
			MUI_data.Set ((int)eCheck.zoomSoldiers, (zoom < 0.7f));
			MUI_data.Set ((int)eCheck.zoomNoIcons, (zoom > 0.3f) ? false : true);
		}
		// Zoom 0 gives a 45 degree pitch at distance 7 / scale; zoom 1 gives 65 degrees at 35 /
		// scale; zoom 0.5 gives 55 degrees at 21 / scale.
		float an = 45 + zoom*20;
		Vector3 euler = transform.localEulerAngles;
		transform.localEulerAngles = euler = new Vector3 (an, euler.y, euler.z);
		transform.position = pivot.position - transform.forward * (7 + zoom*28) * 1f / MUI_data.scale;
	}

	static public void UpdateBoundaries ()
	{
		Unit[] units = UnitManager.GetUnits (eParty.player);
		if (units == null) return;
		// Collapsing the bounds to their centre lets the box grow from there to enclose player and
		// friend units, plus a 30 unit margin; null player units keep the old bounds.
		min = max = (min + max)/2;
		foreach (Unit u in units)
		{
			max.x = Mathf.Max (max.x, u.transform.position.x);
			min.x = Mathf.Min (min.x, u.transform.position.x);
			max.z = Mathf.Max (max.z, u.transform.position.z);
			min.z = Mathf.Min (min.z, u.transform.position.z);
		}
		units = UnitManager.GetUnits (eParty.friend);
		if (units != null)
			foreach (Unit u in units)
			{
				max.x = Mathf.Max (max.x, u.transform.position.x);
				min.x = Mathf.Min (min.x, u.transform.position.x);
				max.z = Mathf.Max (max.z, u.transform.position.z);
				min.z = Mathf.Min (min.z, u.transform.position.z);
			}
		max += new Vector3 (30, 0, 30);
		min -= new Vector3 (30, 0, 30);
	}

    static public void UpdateBoundariesMenu()
	{
		max = new Vector3 (170, 0, 120);
		min = new Vector3 (35, 0, 25);
	}
}
