/*
 * One slot in the teleport menu. Setup shows a unit's portrait, name, stats and available count,
 * and TeleportNow spawns that unit and closes the menu.
 */
using UnityEngine;

[System.Serializable]
public class UI_UnitSlot : MonoBehaviour {
    public GameObject portrait;
    public GameObject counter;
    public TextMesh uName;
    public TextMesh uStats;
    private Unit unit;
    private int count;

    public virtual void Setup(Unit u, int c) {
        this.unit = u;
        this.count = c;
        // With no units left, the slot's collider is turned off so it cannot be tapped.
        // TeleportNow also refuses any count below 1.
        if (this.count < 1) {
            ((BoxCollider)this.gameObject.GetComponent(typeof(BoxCollider))).enabled = false;
        }

        this.counter.SendMessage("Print", this.count);
        this.portrait.renderer.material = this.unit.portrait;
        this.uName.text = Trl.Get(unit.uName);
        this.uName.gameObject.SendMessage("Calculate");
        this.uStats.text = this.unit.GetTextForUnitSlot();
    }

    public virtual void TeleportNow() {
        if (this.count < 1) {
            return;
        }

        Teleport.CreateUnit(this.unit);
        UI_Teleport.instance.Hide();
    }
}
