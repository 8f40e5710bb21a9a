using UnityEngine;

// A window's background: its material's main texture tiles to its scale.
[System.Serializable]
public class MUI_Frame : MonoBehaviour {
	public virtual void Calculate() {
		renderer.material.SetTextureScale("_MainTex", new Vector2(transform.localScale.x, transform.localScale.y));
	}
}
