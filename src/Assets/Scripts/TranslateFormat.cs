using UnityEngine;

[System.Serializable]
public class TranslateFormat : MonoBehaviour
{
    public string param;
    string oryginalText;
    
    public TranslateFormat()
    {
        this.param = string.Empty;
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

        l.text = Trl.GetFormat(oryginalText, param);
        l.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void TranslateFromStart()
    {
        var l = GetComponent(typeof(TextMesh)) as TextMesh;
        oryginalText = l.text;
        this.Translate();
    }
}
