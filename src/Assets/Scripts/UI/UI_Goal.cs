using UnityEngine;

[System.Serializable]
public class UI_Goal : MonoBehaviour
{
    public TextMesh text;

    public virtual void OnEnable ()
    {
        var a = "t" + Player.currentMission + "_Goal";
        if (Trl.Has(a))
            text.text = Trl.Get(a);
        else
            text.text = Trl.Get("tGoalHuman");
    }

    public virtual void Main ()
    {
    }
}
