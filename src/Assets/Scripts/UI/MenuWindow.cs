/*
 * Saves or clears the player's save data on request and shows a translated confirmation in
 * textMessage; Start and Update are empty.
 */
using System;
using UnityEngine;

[Serializable]
public class MenuWindow : MonoBehaviour {
    public TextMesh textMessage;

    public virtual void Start() {
    }

    public virtual void Update() {
    }

    public virtual void Save() {
        Player.SaveToDisk();
        textMessage.text = Trl.Get("tGameSavedInfo");
    }

    public virtual void ClearSave() {
        Player.ClearSave(true);
        textMessage.text = Trl.Get("tSaveDeletedInfo");
    }
}
