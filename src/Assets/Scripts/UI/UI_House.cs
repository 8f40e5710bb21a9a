/*
 * Shows the building panel for one eUpgrade. Open stores the upgrade, hides the in-game UI and
 * activates this object, which runs OnEnable. OnEnable reads the upgrade's UParam and fills in the
 * texts, costs, buttons and unit stats. Building or upgrading spends gems and raises the level.
 * Recruiting spends gold and adds one unit to the upgrade's count. Both save the player and return
 * to the in-game UI.
 */
using UnityEngine;

[System.Serializable]
public class UI_House : MonoBehaviour {
    public GameObject ingameUI;
    public TextMesh textName;
    public TextMesh textDescription;
    public TextMesh textSName;
    public TextMesh textSoldier;
    public TextMesh uPrice;
    public TextMesh rPrice;
    public GameObject soldierBox;
    public GameObject upgradeButton;
    public GameObject buildButton;
    public GameObject recruitButton;
    public Renderer portrait;
    public TextMesh unit1Text;
    public TextMesh unit2Text;
    public Renderer progressL;
    public Renderer progressU;
    public Material[] progressMat;
    private eUpgrade upgrade;
    private Unit unit;
    private UParam uPar;

    // Awake is called when the script instance is being loaded
    public virtual void Awake() {
        // Registers the single panel so the static Open can reach it, then hides it.
        UI_House.instance = this;
        this.gameObject.SetActive(false);
    }

    // Open() UP building screem
    public static void Open(eUpgrade upgrade) {
        // The upgrade must be set before SetActive(true), because activation runs OnEnable, which
        // reads it.
        UI_House.instance.upgrade = upgrade;
        UI_House.instance.ingameUI.SetActive(false);
        UI_House.instance.gameObject.SetActive(true);
    }

    public virtual void PrintProgress() {
        if (!this.uPar) {
            return;
        }

        if (this.progressL) {
            // The bar material is picked by maxVal, so progressMat needs one entry per maxVal
            // starting at 5; maxVal 7 uses index 2. The bar fills to level divided by maxVal, so
            // level 3 of 6 gives 0.5.
            this.progressL.material = this.progressMat[uPar.maxVal - 5];
            this.progressL.material.SetFloat("_progress", 1f * uPar.GetVal() / uPar.maxVal);
        }

        if (this.uPar.unit && this.progressU) {
            // The units bar divides by maxVal + 1, so 3 units with maxVal 5 fill it to 0.5.
            this.progressU.material.SetFloat("_progress", 1f * uPar.unitsCount / (uPar.maxVal + 1));
        }
    }

    public virtual void OnEnable() {
        this.uPar = Upgrades.GetParam((int)this.upgrade);
        int index = (int)this.upgrade;
        int level = uPar.GetVal();
        int gemCost = this.uPar.UpgradePriceGem();
        // Keys are built from the upgrade's number: human_ArmySize gives "tUpgrade_2_H" for the
        // title and "tUpgrade_2_D" for the description, which is formatted with the current level.
        this.textName.text = Trl.Get("tUpgrade_" + index + "_H");
        this.textDescription.text = Trl.GetFormat("tUpgrade_" + index + "_D", string.Empty + this.uPar.GetVal());
        if (this.uPar.unit && level > 0 && level < this.uPar.maxVal) {
            this.textDescription.text = this.textDescription.text + "\n" + Trl.Get("tUpgradeInfoB");
        }

        // Level 0 means the building is not built yet. The text then shows a build cost and, if
        // the prerequisite is missing, names the required building. A level below maxVal shows an
        // upgrade cost, and at maxVal no cost is shown.
        if (level > 0) {
            if (level < this.uPar.maxVal) {
                // A cost of exactly one gem uses its own singular string.
                if (gemCost == 1) {
                    this.textDescription.text = this.textDescription.text + "\n\n" + Trl.Get("tUpgradeCost1");
                } else {
                    this.textDescription.text = this.textDescription.text + "\n\n" + Trl.GetFormat("tUpgradeCost", string.Empty + gemCost);
                }
            }
        } else {
            if (gemCost == 1) {
                this.textDescription.text = this.textDescription.text + "\n\n" + Trl.Get("tBuildCost1");
            } else {
                this.textDescription.text = this.textDescription.text + "\n\n" + Trl.GetFormat("tBuildCost", string.Empty + gemCost);
            }

            if (!this.uPar.IsPreviousAvailable()) {
                int previousUpgrade = (int)this.uPar.previous;
                this.textDescription.text = this.textDescription.text + "\n" + Trl.Get("tRequiredBuilding") + " " + Trl.Get("tUpgrade_" +
                previousUpgrade + "_H");
            }
        }

        this.textDescription.gameObject.SendMessage("TextChanged");
        this.uPrice.text = string.Empty + gemCost;
        this.upgradeButton.SetActive(false);
        this.buildButton.SetActive(false);
        // At most one button shows. The upgrade button appears for levels 1 up to maxVal - 1. The
        // build button appears at level 0 and is disabled without enough gems or the prerequisite.
        // At maxVal neither button shows.
        if (level > 0) {
            if (level < this.uPar.maxVal) {
                this.upgradeButton.SetActive(true);
                this.upgradeButton.SendMessage("SetEnabled", gemCost <= Player.GetGems());
            } else
                this.upgradeButton.SetActive(false);
        } else {
            this.buildButton.SetActive(true);
            this.buildButton.SendMessage("SetEnabled", gemCost <= Player.GetGems() && this.uPar.IsPreviousAvailable());
        }

        this.unit = null;
        if (this.uPar.unit) {
            // The unit prefab is loaded for the current level. The soldier box appears only when
            // that prefab loads and has a Unit component.
            GameObject loader = Resources.Load(UnitLoader.GetPathByUpgrade(this.upgrade, this.uPar.GetVal())) as GameObject;
            if (loader) {
                this.unit = (Unit)loader.GetComponent(typeof(Unit));
            }
        }

        if (this.unit) {
            this.soldierBox.SetActive(true);
            // The recruit button hides once the unit count reaches 6, and is disabled while gold
            // is short of the price.
            if (uPar.GetUnitsCount() < 6) {
                this.recruitButton.SetActive(true);
                this.rPrice.text = string.Empty + this.RecruitPrice();
                this.recruitButton.SendMessage("SetEnabled", this.RecruitPrice() <= Player.GetGold());
            } else {
                this.recruitButton.SetActive(false);
            }

            this.textSName.text = Trl.Get("tUpgrade_" + index);
            this.textSoldier.text = Trl.Get("tUpgrade_" + index + "_U");
            this.textSoldier.gameObject.SendMessage("TextChanged");
            this.portrait.material = this.unit.portrait;
            // The two columns compare the unit at the current level with the unit at the next
            // level. A level with no unit leaves its column empty.
            Unit levelUnit = UnitLoader.FindUnitByUpgrade(this.upgrade, level);
            if (levelUnit) {
                this.unit1Text.text = level + "\n" + levelUnit.GetTextForUpgrades();
            } else {
                this.unit1Text.text = string.Empty;
            }

            Unit nextLevelUnit = UnitLoader.FindUnitByUpgrade(this.upgrade, level + 1);
            if (nextLevelUnit) {
                this.unit2Text.text = (level + 1) + "\n" + nextLevelUnit.GetTextForUpgrades();
            } else {
                this.unit2Text.text = string.Empty;
            }
        } else {
            this.soldierBox.SetActive(false);
        }

        this.PrintProgress();
    }

    public virtual int RecruitPrice() {
        return this.unit ? this.unit.RecruitPrice() : 0;
    }

    /// <summary>
    /// The gold price is checked again here, because gold may have changed since OnEnable set the
    /// button state.
    /// </summary>
    public virtual void Recruit() {
        if (!this.unit) {
            return;
        }

        if (Player.GetGold() < this.RecruitPrice()) {
            return;
        }

        Player.AddGold(-this.RecruitPrice());
        this.uPar.SetUnitsCount(uPar.GetUnitsCount() + 1);
        Player.SaveToDisk();
        this.gameObject.SetActive(false);
        UI_House.instance.ingameUI.SetActive(true);
    }

    public virtual void Upgrade() {
        // Building from level 0 needs the prerequisite. The gems are then checked and spent, the
        // level is raised and the player saved, and the panel closes back to the in-game UI.
        if (this.uPar.GetVal() == 0 && !this.uPar.IsPreviousAvailable()) {
            return;
        }

        int price = this.uPar.UpgradePriceGem();
        if (Player.GetGems() < price) {
            return;
        }

        Player.AddGems(-price);
        this.uPar.SetVal(uPar.GetVal() + 1);
        Player.SaveToDisk();
        this.gameObject.SetActive(false);
        UI_House.instance.ingameUI.SetActive(true);
    }

    [System.NonSerialized]
    public static UI_House instance;
}
