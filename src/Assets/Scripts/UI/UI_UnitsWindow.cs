/*
 * Rebuilds a column of UnitIcon buttons, one for each of the player's living units active in the
 * scene.
 */
using UnityEngine;

// The column of buttons of the player's units (a UnitIcon each).
[System.Serializable]
public class UI_UnitsWindow : MonoBehaviour {
	public GameObject buttonPrefab;
	public float step = 1.2f;
	static UI_UnitsWindow instance;
	GameObject[] buttons;

	public virtual void Awake() {
		instance = this;
	}

	public static void UpdateButtons() {
		if (instance)
			instance.Build();
	}

	public virtual void Build() {
		if (buttons != null)
			foreach (GameObject b in buttons)
				if (b)
					Destroy(b);
		buttons = null;
		Unit[] units = UnitManager.GetUnits(eParty.player);
		// GetUnits gives null when there are no units, which leaves the column empty.
		if (units == null)
			return;
		buttons = new GameObject[units.Length];
		for (int i = 0; i < units.Length; i++) {
			buttons[i] = (GameObject)Instantiate(buttonPrefab);
			buttons[i].transform.parent = transform;
			// Each button sits step below the last.
			buttons[i].transform.localPosition = new Vector3(0, -i * step, 0);
			buttons[i].SetActive(true);
			((UnitIcon)buttons[i].GetComponent(typeof(UnitIcon))).SetUnit(units[i]);
		}
	}
}
