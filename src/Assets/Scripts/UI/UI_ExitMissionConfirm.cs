/*
 * Chooses the exit warning. A null, empty or case-insensitive "Tutorial" mission gets the tutorial
 * wording and any other mission gets the mission wording, then the text object is sent
 * TextChanged.
 */
using UnityEngine;

[System.Serializable]
public class UI_ExitMissionConfirm : MonoBehaviour
{
    public TextMesh text;

    public virtual void OnEnable ()
    {
        if (Player.currentMission == null || Player.currentMission == string.Empty || string.Equals(Player.currentMission, "Tutorial", System.StringComparison.OrdinalIgnoreCase))
            text.text = Trl.Get("tExitTutorialWarning");
        else
            text.text = Trl.Get("tExitMissionWarning");
        text.gameObject.SendMessage("TextChanged");
    }
}
