/*
 * Stores one mission's scene name, save ID, previous mission name and star count, which AddStar
 * caps at 3. Star changes raise Player's change counter, except when SetStars is called with
 * fromSave true.
 */
using UnityEngine;

[System.Serializable]
public class MissionData : MonoBehaviour
{
	public string scene_name = "mission_1";
	public int saveID = 0;
	private int stars;
	public virtual string Previous() { return prev_scene_name; }
	public virtual void SetPrevious(string previous) { prev_scene_name = previous; }
	private string prev_scene_name = string.Empty;
	public virtual int GetStars() { return stars; }
	public virtual void SetStars(int s) { SetStars(s, false); }
	public virtual void SetStars(int s, bool fromSave)
	{
		stars = s; if (!fromSave) Player.RaiseChangesCounter();
	}
	public virtual void AddStar()
	{
		if (stars < 3) {
			stars++;
			Player.RaiseChangesCounter();
		}
	}
	public virtual int GetSaveID() { return saveID; }
	public virtual void UpdateName() { name = scene_name; }
}
