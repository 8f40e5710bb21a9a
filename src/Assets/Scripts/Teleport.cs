using UnityEngine;

[System.Serializable]
public class Teleport : MonoBehaviour {
    public bool selected;

    public virtual void Awake() {
        if (teleportedUnits == null) 
            teleportedUnits = new int[16];
        int index = 0;
        int[] teleportedUnits_arr = teleportedUnits;
        for (int index_reverse = teleportedUnits_arr.Length; index < index_reverse; index++) {
            teleportedUnits_arr[index] = -1;
        }
    }

    // Update is called once per frame
    public virtual void Update() {
        if (MUI_Input.bUp) {
            if (CanTeleport() && this.selected && MUI_Input.hitObjectUp == base.gameObject) {
                Teleport.currentTeleport = this;
                UI_Teleport.Show();
            }

            this.selected = false;
        } else if (MUI_Input.hitObject) {
            if (!this.selected && MUI_Input.hitObject == base.gameObject) {
                this.selected = true;
            } else if (this.selected && MUI_Input.hitObject != base.gameObject) {
                this.selected = false;
            }
        }
    }

    public static void CreateUnit(Unit unit) {
        if (!Teleport.currentTeleport || !unit) {
            return;
        }

        GameObject gameObject = (GameObject)Object.Instantiate(unit.gameObject, Teleport.currentTeleport.transform.position, Quaternion.identity);
        if (gameObject.GetComponent(typeof(Team)) != null) {
            ((Team)gameObject.GetComponent(typeof(Team))).team = (eTeam)((int)((Team)gameObject.GetComponent(typeof(Team))).team + 1);
        }

        int index = 0;
        int[] teleportedUnits_arr = Teleport.teleportedUnits;
        for (int index_reverse = teleportedUnits_arr.Length; index < index_reverse; index++) {
            if (teleportedUnits_arr[index] < 0) {
                teleportedUnits_arr[index] = (int)unit.upgrade;
                break;
            }
        }

        int cost = unit.teleportCost;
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
        int[] teleportedUnits_arr = Teleport.teleportedUnits;
        for (int index = 0; index < teleportedUnits_arr.Length; index++)
            if (teleportedUnits_arr[index] == upgrade) {
                count++;
            }

        return count;
    }

    public static int GetCapacity() {
        int onMisionTeleports = 0;
        if (Skirmish.skirmish) {
            onMisionTeleports = 7 - GetAllTeleportedUnitsCount();
        } else {
            UParam uh_ArmySize = Upgrades.GetParam((int)eUpgrade.human_ArmySize);
            UParam teleport_slot = Upgrades.GetParam((int)eUpgrade.extraTeleportSlot);
            onMisionTeleports = (uh_ArmySize && teleport_slot) ? uh_ArmySize.GetVal() + teleport_slot.GetVal() - GetAllTeleportedUnitsCount() : 0;
        }

        return onMisionTeleports;
    }

    public static bool CanTeleport() {
        return GetCapacity() > 0;
    }

    public static int GetAllTeleportedUnitsCount() {
        if (Teleport.teleportedUnits == null) {
            return 0;
        }

        int amount = 0;
        int[] teleportedUnits_arr = Teleport.teleportedUnits;
        for (int index = 0; index < teleportedUnits_arr.Length; index++)
            if (teleportedUnits_arr[index] > -1) {
                amount++;
            }

        return amount;
    }

    public static string GetSaveString() {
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

        int index = 0;
        int[] teleportedUnits_arr = Teleport.teleportedUnits;
        for (int index_reverse = teleportedUnits_arr.Length; index < index_reverse; index++) {
            teleportedUnits_arr[index] = -1;
        }

        string[] strArray = str.Split('@');
        int count = int.Parse(strArray[0]);
        if (count == 0) {
            return;
        }

        int i = 0;
        for (i = 0; i < count; i += 1)
            Teleport.teleportedUnits[i] = int.Parse(strArray[i + 1]);
    }

    [System.NonSerialized]
    public static Teleport currentTeleport;
    [System.NonSerialized]
    public static int[] teleportedUnits;
}
