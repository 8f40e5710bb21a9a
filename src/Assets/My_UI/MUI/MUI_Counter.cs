using UnityEngine;

// Shows a number in the TextMesh of its object.
[System.Serializable]
public class MUI_Counter : MonoBehaviour {
	public virtual void Print(int n) {
		((TextMesh)GetComponent(typeof(TextMesh))).text = string.Empty + n;
	}
}
