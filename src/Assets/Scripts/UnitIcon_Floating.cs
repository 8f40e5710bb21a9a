/*
 * Draws a camera-facing floating icon over a unit. Each frame it copies the camera rotation. It
 * redoes scale and height only when the camera zoom changes, and it refreshes tint, stack counter
 * and condition bar once per second after SetUnit supplies the unit.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon_Floating : MonoBehaviour
{
	public Renderer progress;
	public Renderer counter;
	public Material[] mat;
	
	private Unit unit;
	private float time;
	private float zoom = 1;
	private Color color;

	public void Awake()
	{
		time = Time.time + 1;
	}
	
	public void Update()
	{
		if (time < Time.time && unit)
		{
			time = Time.time + 1;
			Print();
		}
		
		transform.rotation = CameraMove.t.rotation;
		// The cached zoom starts at 1, so no layout is applied until the camera zoom differs from
		// 1.
		if (CameraMove.zoom != zoom)
		{
			zoom = CameraMove.zoom;
			// The high-res setting always uses the large layout; otherwise zoom below 0.7 gives a
			// smaller icon lifted to height 2.
			if (MUI_data.Get(eCheck.HighResFX)) 
			{
				transform.localScale = new Vector3(1,2,1) * 2.2f;
				Vector3 p = transform.localPosition;
				p.y = 0.5f;
				transform.localPosition = p;
			}
			else if (zoom < 0.7f)
			{
				transform.localScale = new Vector3(1,2,1) * 1.4f;
				Vector3 p = transform.localPosition;
				p.y = 2;
				transform.localPosition = p;
			}
			else 
			{
				transform.localScale = new Vector3(1,2,1) * 2.5f;
				Vector3 p = transform.localPosition;
				p.y = 0.5f;
				transform.localPosition = p;
			}
			
			// Simple units override whichever height was chosen and sit at 0.
			if (unit && unit.simple)
			{
				Vector3 p = transform.localPosition;
				p.y = 0;
				transform.localPosition = p;
			}
		}
	}
	
	public void SetUnit(Unit u)
	{
		unit = u;
		color = unit.icon.GetColor("_Color1");
		Print();
		time = Time.time + 1;
	}
	
	public void Print()
	{
		// Only player units are greyed or restored; other parties keep whatever colour the
		// material already has.
		if (unit.party == eParty.player)
		{
			if (unit.CanDoSomething())
				renderer.material.SetColor("_Color1", color);
			else
				renderer.material.SetColor("_Color1", new Color(0.6f, 0.6f, 0.6f, 1));
		}
		
		if (unit.count < 2)
			counter.enabled = false;
		else
		{
			counter.enabled = true;
			counter.material = mat[unit.count - 2];
		}
	
		progress.material.SetFloat("_progress",  unit.GetCondition()); 
	}
}
