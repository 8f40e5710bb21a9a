using UnityEngine;

// A button that loads a level when the pointer is released on it.
[System.Serializable]
public class MUI_click_LoadLevel : MonoBehaviour {
	public string level;

	public virtual void SetSceneToLoad(string l) {
		level = l;
	}

	public virtual void Update() {
		if (MUI_Input.hitObjectUp == gameObject)
			LoadingLevel.LoadLevel(level, false);
	}
}
