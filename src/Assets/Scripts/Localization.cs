using UnityEngine;

[System.Serializable]
public class Localization : MonoBehaviour
{
    string oryginalText;
    

    public Localization()
    {
        this.oryginalText = string.Empty;
    }

    
    public virtual void Start()
    {
        this.Translate();
    }

    public virtual void Translate()
    {

        var l = GetComponent(typeof(TextMesh)) as TextMesh;

        if (!l)
            return;

        if (oryginalText == string.Empty)
            oryginalText = l.text;

        l.text = Trl.Get(oryginalText);
        l.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void TranslateFromStart()
    {
        var l = GetComponent(typeof(TextMesh)) as TextMesh;
        oryginalText = l.text;
        this.Translate();
    }
}
