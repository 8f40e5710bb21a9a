/*
 * Shows one unit's icon on a background object. Once per second, Update greys the icon when the
 * unit can do nothing, sets the stack counter and passes condition to a progress shader, and it
 * destroys the icon when HP reaches zero. SetUnit must run first, because every method reads unit.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitIcon : MonoBehaviour
{
	public GameObject bkg;
	public Renderer progress;
	public Renderer counter;
	
	public Material[] mat;
	
	private Unit unit;
	private float time;
	private Color color;
	
	public void SetUnit(Unit u)
	{
		unit = u;
		color = unit.icon.GetColor("_Color1");
		bkg.SetActive(true);
		bkg.renderer.material = unit.icon;
		Print();
		time = Time.time + 1;
	}

	public void Print()
	{
		if (unit.CanDoSomething())
			bkg.renderer.material.SetColor("_Color1", color);
		else
			bkg.renderer.material.SetColor("_Color1", new Color(0.6f, 0.6f, 0.6f, 1));
		
		if (unit.count < 2)
			counter.enabled = false;
		else
		{
			counter.enabled = true;
			// Counter materials start at a stack of two, so mat[0] is count 2 and mat[1] is count
			// 3.
			counter.material = mat[unit.count - 2];
		}

		progress.material.SetFloat("_progress",  unit.GetCondition()); 
	}
	
	public void Click()
	{
		CameraMove.LookAt(unit.transform.position);
		FightManager.instance.ProcessClickUnit(unit);
	}
	
	public void Update()
	{
		if (time < Time.time)
		{
			time = Time.time + 1;
			if (unit.HP <= 0) Destroy(gameObject);
			else Print();
		}
	}
}
