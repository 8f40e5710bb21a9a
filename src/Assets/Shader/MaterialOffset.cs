using System;
using UnityEngine;

[Serializable]
public class MaterialOffset : MonoBehaviour
{
	public Vector3 tile;
	public Vector3 aTile;

	public MaterialOffset()
	{
		this.tile = new Vector3(2f, 2f, 0f);
		this.aTile = new Vector3(2f, 2f, 0f);
	}

	public virtual void Start()
	{
		this.Calculate();
	}

	public virtual void Calculate()
	{
		var position = (int) this.tile.z;
		var position2 = 1f / this.tile.x;
		var position3 = 1f / this.tile.y;
		var position4 = new Vector2(position2 * (position % this.tile.x), 1 - position3 * (1 + Mathf.Floor(position / this.tile.x)));
		renderer.sharedMaterial.SetTextureOffset("_MainTex", position4);
		renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(position2, position3));
		position = (int) this.aTile.z;
		position2 = 1f / this.aTile.x;
		position3 = 1f / this.aTile.y;
		position4 = new Vector2(position2 * (position % this.aTile.x), 1 - position3 * (1 + Mathf.Floor(position / this.aTile.x)));
		renderer.sharedMaterial.SetTextureOffset("_AlphaTex", position4);
		renderer.sharedMaterial.SetTextureScale("_AlphaTex", new Vector2(position2, position3));
	}
}
