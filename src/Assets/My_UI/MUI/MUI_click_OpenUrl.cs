using UnityEngine;

// A link: when the pointer is released on it, it opens its url.
[System.Serializable]
public class MUI_click_OpenUrl : MonoBehaviour {
	public string url;

	public virtual void SetUrl(string u) {
		url = u;
	}

	public virtual void Update() {
		if (MUI_Input.hitObjectUp == gameObject)
			Application.OpenURL(url);
	}
}
