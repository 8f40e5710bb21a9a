/*
 * Sells one gem for gold at a price that grows with the stars earned and the gems already held.
 * After each attempt it reprints its message with the new price and a note saying whether the
 * purchase succeeded.
 */
using UnityEngine;

[System.Serializable]
public class UI_Jeveler : MonoBehaviour {
    public TextMesh text;

    public virtual void OnEnable() {
        this.text.text = Trl.GetFormat("tJevelerInfo", string.Empty + this.Price());
        this.text.text = this.text.text + "\n" + Trl.Get("tJevelerPriceInfo");
        this.text.gameObject.SendMessage("TextChanged");
    }

    public virtual void Buy() {
        if (Player.GetGold() >= this.Price()) {
            Player.AddGold(-this.Price());
            Player.AddGems(1);
            this.text.text = Trl.GetFormat("tJevelerInfo", string.Empty + this.Price());
            this.text.text = this.text.text + "\n" + Trl.Get("tGemPurchased");
            this.text.gameObject.SendMessage("TextChanged");
        } else {
            this.text.text = Trl.GetFormat("tJevelerInfo", string.Empty + this.Price());
            this.text.text = this.text.text + "\n" + Trl.Get("tNotEnoghGold");
            this.text.gameObject.SendMessage("TextChanged");
        }
    }

    private int Price() {
        // 12 stars and 3 gems cost 250 + 120 + 300 = 670 gold. Each gem bought raises the next
        // price by 100.
        return 250 + MissionManager.GetAllStars() * 10 + Player.GetGems() * 100;
    }
}
