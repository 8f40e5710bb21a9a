using UnityEngine;

// A button: when the pointer is released on it, it calls function(param) on the target.
[System.Serializable]
public class MUI_click_CallFunction_String : MonoBehaviour {
	public GameObject target;
	public string function;
	public string param;

	public virtual void SetParam(string p) {
		param = p;
	}

	// a disabled button takes no clicks
	public virtual void SetEnabled(bool b) {
		enabled = b;
	}

	public virtual void Update() {
		if (MUI_Input.hitObjectUp == gameObject)
			Click();
	}

	public virtual void Click() {
		target.SendMessage(function, param);
	}
}
