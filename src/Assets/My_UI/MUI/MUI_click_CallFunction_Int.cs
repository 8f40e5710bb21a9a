using UnityEngine;

// A button: when the pointer is released on it, it calls function(param) on the target.
[System.Serializable]
public class MUI_click_CallFunction_Int : MonoBehaviour {
	public GameObject target;
	public string function;
	public int param;

	public virtual void MUI_SetParam(int p) {
		param = p;
	}

	public virtual void Update() {
		if (MUI_Input.hitObjectUp == gameObject)
			target.SendMessage(function, param);
	}
}
