/*
 * Shows the goal text for the current mission under key "t" + mission + "_Goal", falling back to
 * tGoalHuman when that key is absent.
 */
using UnityEngine;

[System.Serializable]
public class UI_Goal : MonoBehaviour
{
    public TextMesh text;

    public virtual void OnEnable ()
    {
        var key = "t" + Player.currentMission + "_Goal";
        if (Trl.Has(key))
            text.text = Trl.Get(key);
        else
            text.text = Trl.Get("tGoalHuman");
    }
}
