/*
 * Moves its object inside a box around its starting local position. Every change goes through
 * Move, which clamps x to ±size.x/2 and y to minY..size.y/2. For example, size (0,10) limits y to
 * -5..5, and a wheel value of 0.1 at speed 1 lowers y by 0.1.
 */
using UnityEngine;

[System.Serializable]
public class MUI_Scroll : MonoBehaviour
{
	public Vector2 size; // how far the content moves, centred on its start; set in the inspector
	public float wheelSpeed = 1f;
	private float minY;
	private Vector2 pos;
	private Vector3 start;

	public virtual void Awake()
	{
		start = transform.localPosition;
		minY = -size.y / 2;
	}

	public virtual void Update()
	{
		float wheel = Input.GetAxis("Mouse ScrollWheel");
		if (wheel != 0)
			Move(new Vector2(pos.x, pos.y - wheel * wheelSpeed));
	}

	public virtual void SetSize(Vector2 s)
	{
		size = s;
		minY = -s.y / 2;
		Move(pos);
	}

	public virtual void SetSizeMinY(float y)
	{
		minY = y;
		Move(pos);
	}

	public virtual void ResetScroll()
	{
		Move(Vector2.zero);
	}

	private void Move(Vector2 p)
	{
		pos.x = Mathf.Clamp(p.x, -size.x / 2, size.x / 2);
		pos.y = Mathf.Clamp(p.y, minY, size.y / 2);
		transform.localPosition = start + new Vector3(pos.x, pos.y, 0);
	}
}
