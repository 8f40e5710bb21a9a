using UnityEngine;

// The battle's info window (the fight preview, the join question).
[System.Serializable]
public class InfoWindow : MonoBehaviour {
	public TextMesh text;
	static InfoWindow instance;

	public virtual void Awake() {
		instance = this;
	}

	public static void Show(string t) {
		if (!instance)
			return;
		instance.text.text = t;
		instance.gameObject.SetActive(true);
	}

	public static void Hide() {
		if (instance)
			instance.gameObject.SetActive(false);
	}
}
