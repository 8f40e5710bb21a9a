/*
 * Lets the player pick a teleport point in the scene and spawn copies of units there. A static
 * 16-slot array, where -1 marks an empty slot, records the upgrade id of each unit teleported.
 * Pressing on this object selects it, and releasing over the same object opens UI_Teleport if
 * capacity remains. UI_UnitSlot then calls CreateUnit, which clones the unit at currentTeleport,
 * fills the first free slot and charges gold. Capacity, counts and the save string are all
 * computed from that shared array.
 */
using UnityEngine;

[System.Serializable]
public class Teleport : MonoBehaviour {
    public bool selected;

    public virtual void Awake() {
        // The array is static and shared by every teleport, so only the first Awake allocates it.
        // Each Awake still resets all slots to -1.
        if (teleportedUnits == null) 
            teleportedUnits = new int[16];
        for (int index = 0; index < teleportedUnits.Length; index++) {
            teleportedUnits[index] = -1;
        }
    }

    // Update is called once per frame
    public virtual void Update() {
        // On release, the menu opens only for a teleport that was selected and is still under the
        // pointer. Every teleport then clears its selection.
        if (MUI_Input.bUp) {
            if (CanTeleport() && this.selected && MUI_Input.hitObjectUp == gameObject) {
                Teleport.currentTeleport = this;
                UI_Teleport.Show();
            }

            this.selected = false;
        } else if (MUI_Input.hitObject) {
            if (!this.selected && MUI_Input.hitObject == gameObject) {
                this.selected = true;
            } else if (this.selected && MUI_Input.hitObject != gameObject) {
                this.selected = false;
            }
        }
    }

    public static void CreateUnit(Unit unit) {
        if (!Teleport.currentTeleport || !unit) {
            return;
        }

        GameObject clone = (GameObject)Object.Instantiate(unit.gameObject, Teleport.currentTeleport.transform.position, Quaternion.identity);
        // The clone's team is moved one value up, for example from humanEmpire (0) to humanPlayer
        // (1).
        if (clone.GetComponent(typeof(Team)) != null) {
            ((Team)clone.GetComponent(typeof(Team))).team = (eTeam)((int)((Team)clone.GetComponent(typeof(Team))).team + 1);
        }

        // The unit's upgrade id goes into the first empty slot. If all 16 slots are filled,
        // nothing is recorded, but the unit is still spawned and charged.
        for (int index = 0; index < Teleport.teleportedUnits.Length; index++) {
            if (Teleport.teleportedUnits[index] < 0) {
                Teleport.teleportedUnits[index] = (int)unit.upgrade;
                break;
            }
        }

        int cost = unit.teleportCost;
        // With cheapTeleport owned, the cost is halved using integer division, so 75 becomes 37.
        if (Upgrades.GetParam((int)eUpgrade.cheapTeleport).GetVal() > 0) {
            cost = cost / 2;
        }

        Mission.AddGold(-cost);
        SoundManager.Play(eSoundFX.spell_spawn, Teleport.currentTeleport.gameObject);
    }

    public static int GetTeleportedUnitsCount(int upgrade) {
        if (Teleport.teleportedUnits == null) {
            return 0;
        }

        int count = 0;
        for (int index = 0; index < Teleport.teleportedUnits.Length; index++)
            if (Teleport.teleportedUnits[index] == upgrade) {
                count++;
            }

        return count;
    }

    public static int GetCapacity() {
        int capacity = 0;
        // Skirmish uses a fixed cap of 7. Otherwise the cap is human_ArmySize plus
        // extraTeleportSlot: 4 + 1 with 2 already teleported leaves 3. If either parameter is
        // missing, the capacity is 0.
        if (Skirmish.skirmish) {
            capacity = 7 - GetAllTeleportedUnitsCount();
        } else {
            UParam armySize = Upgrades.GetParam((int)eUpgrade.human_ArmySize);
            UParam extraSlot = Upgrades.GetParam((int)eUpgrade.extraTeleportSlot);
            capacity = (armySize && extraSlot) ? armySize.GetVal() + extraSlot.GetVal() - GetAllTeleportedUnitsCount() : 0;
        }

        return capacity;
    }

    public static bool CanTeleport() {
        return GetCapacity() > 0;
    }

    public static int GetAllTeleportedUnitsCount() {
        if (Teleport.teleportedUnits == null) {
            return 0;
        }

        int amount = 0;
        for (int index = 0; index < Teleport.teleportedUnits.Length; index++)
            if (Teleport.teleportedUnits[index] > -1) {
                amount++;
            }

        return amount;
    }

    public static string GetSaveString() {
        // The format is the count followed by each used slot's id, with every field ending in '@'.
        // Two units with ids 5 and 7 give "2@5@7@".
        string s = GetAllTeleportedUnitsCount() + "@";
        if (Teleport.teleportedUnits != null) {
            for (int id = 0; id < 16; id++)
                if (Teleport.teleportedUnits[id] > -1) {
                    s = s + Teleport.teleportedUnits[id] + "@";
                }
        }

        return s;
    }

    public static void LoadFromString(string str) {
        if (Teleport.teleportedUnits == null) {
            Teleport.teleportedUnits = new int[16];
        }

        for (int index = 0; index < Teleport.teleportedUnits.Length; index++) {
            Teleport.teleportedUnits[index] = -1;
        }

        // Reads that format back after clearing every slot. "2@5@7@" splits into "2", "5", "7" and
        // "", and fills slots 0 and 1. A string with fewer fields than its count, or a field that
        // is not a number, makes the indexing or int.Parse throw.
        string[] strArray = str.Split('@');
        int count = int.Parse(strArray[0]);
        if (count == 0) {
            return;
        }

        for (int i = 0; i < count; i++)
            Teleport.teleportedUnits[i] = int.Parse(strArray[i + 1]);
    }

    /// <summary>
    /// Set when a release on a teleport opens the menu. CreateUnit spawns units at its position and
    /// does nothing while it is null.
    /// </summary>
    [System.NonSerialized]
    public static Teleport currentTeleport;
    [System.NonSerialized]
    public static int[] teleportedUnits;
}
