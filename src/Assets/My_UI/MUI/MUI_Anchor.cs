using UnityEngine;

// Scales what it holds by the UI's scale.
[System.Serializable]
public class MUI_Anchor : MonoBehaviour {
	public virtual void UpdateScale() {
		transform.localScale = Vector3.one * MUI_data.scale;
	}
}
