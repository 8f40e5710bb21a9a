/*
 * Selects one cell of a sprite-sheet grid for both the main and alpha textures of the shared
 * material. Columns come from x, rows from y and the cell index from z.
 */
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
		var frame = (int) this.tile.z;
		var cellWidth = 1f / this.tile.x;
		var cellHeight = 1f / this.tile.y;
		// Example for a 2x2 grid and frame 3: the column is 1, giving offset x 0.5. The row is
		// floor(1.5) = 1, giving offset y 1 - 0.5*2 = 0. Cells are therefore counted left to right
		// from the top.
		var offset = new Vector2(cellWidth * (frame % this.tile.x), 1 - cellHeight * (1 + Mathf.Floor(frame / this.tile.x)));
		// The change goes to sharedMaterial, so every renderer using that material shows the same
		// cell.
		renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
		renderer.sharedMaterial.SetTextureScale("_MainTex", new Vector2(cellWidth, cellHeight));
		frame = (int) this.aTile.z;
		cellWidth = 1f / this.aTile.x;
		cellHeight = 1f / this.aTile.y;
		offset = new Vector2(cellWidth * (frame % this.aTile.x), 1 - cellHeight * (1 + Mathf.Floor(frame / this.aTile.x)));
		renderer.sharedMaterial.SetTextureOffset("_AlphaTex", offset);
		renderer.sharedMaterial.SetTextureScale("_AlphaTex", new Vector2(cellWidth, cellHeight));
	}
}
