/*
 * Sets up a mission marker on the map each time it is enabled, showing the translated title. The
 * marker removes itself when Player.HasMission is false for both this mission and its previous
 * one. Otherwise it picks a material by star count, except for the tutorial, which always uses
 * marker 3. Unrecorded non-tutorial missions pulse in size and scroll the map to themselves.
 * Clicking opens this mission's description in the UI_Missions component two parents up.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class MissionButton : MonoBehaviour
{
	public string id;
	private TextMesh title;
	private BoxCollider box;
	private Vector3 scale;
	private bool pulsing = false;

	public virtual void Start()
	{
		scale = transform.localScale;
	}

	public virtual void OnEnable()
	{
		if (!box) box = GetComponent<BoxCollider>();

		title = transform.Find("Text").GetComponent<TextMesh>();

		title.alignment = TextAlignment.Center;
		title.color = Color.black;
		title.text = string.Empty;

		renderer.enabled = true;
		if (box) box.enabled = true;

		title.alignment = TextAlignment.Center;
		title.text = Trl.Get("t" + id);
		string prev = MissionManager.GetPrevious(this.id);
		if (prev != string.Empty && !Player.HasMission(id) && !Player.HasMission(prev)) {
			Destroy(gameObject);
		} else {
			if (id != MissionManager.instance.tutorialMission && !Player.HasMission(id)) {
				pulsing = true;
				StartCoroutine(Scroll());
			}

			if (id == MissionManager.instance.tutorialMission) renderer.material = (Material)Resources.Load("UI_mission_marker_3"); else renderer.material = (Material)Resources.Load("UI_mission_marker_" + MissionManager.GetStars(this.id));
		}
	}

	public virtual IEnumerator Scroll()
	{
		// Waits one frame before asking ZoomMap to centre on the marker.
		yield return null;
		ZoomMap.LookAt(transform.localPosition);
	}

	public virtual void Update()
	{
		if (pulsing) transform.localScale = scale * (0.9f + 0.1f * Mathf.Sin(Time.time * 4));
		title.renderer.enabled = MUI_data.Get(eCheck.showUnitNames);
	}

	public virtual void Click()
	{
		transform.parent.parent.GetComponent<UI_Missions>().OpenDescription(id);
	}
}
