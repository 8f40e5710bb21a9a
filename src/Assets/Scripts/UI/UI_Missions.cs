/*
 * OpenDescription keeps the id and shows the Trl texts 't'+id and 't'+id+'_Goal'. StartMission
 * loads that level as the current mission, but the tutorial mission clears the current mission and
 * loads the tutorial level.
 */
using UnityEngine;

[System.Serializable]
public class UI_Missions : MonoBehaviour
{
	public GameObject description;
	public TextMesh title;
	public TextMesh text;

	private string mission;

	public virtual void OpenDescription(string id)
	{
		mission = id;
		description.SetActive(true);
		title.text = Trl.Get("t" + id);
		text.text = Trl.Get("t" + id + "_Goal");
	}

	// the start button of the description
	public virtual void StartMission()
	{
		if (mission == MissionManager.instance.tutorialMission)
		{
			Player.SetCurrentMission(string.Empty);
			LoadingLevel.LoadLevel(LoadingLevel.levelTutorial, false);
			return;
		}
		Player.SetCurrentMission(mission);
		LoadingLevel.LoadLevel(mission, false);
	}
}
