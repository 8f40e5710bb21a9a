/*
 * Shows the player's gem count, read at Start and refreshed at most once a second in Update.
 * AddGem and AddGold only forward to Player and leave the display to that refresh.
 */
using UnityEngine;

[System.Serializable]
public class UI_Gem : MonoBehaviour
{
    public TextMesh text;
    private float time;

    public virtual void Start ()
    {
        text.text = string.Empty + Player.GetGems();
        time = Time.time + 1;
    }

    public virtual void AddGem (int a)
    {
        Player.AddGems(a);
    }

    public virtual void AddGold (int a)
    {
        Player.AddGold(a);
    }

    public virtual void Update ()
    {
        if (!(time >= Time.time))
        {
            time = Time.time + 1;
            text.text = string.Empty + Player.GetGems();
        }
    }
}
