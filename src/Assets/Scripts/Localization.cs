/*
 * Swaps the sibling TextMesh text for its Trl translation on Start, then notifies other components
 * on the object with TextChanged.
 */
using UnityEngine;

[System.Serializable]
public class Localization : MonoBehaviour
{
    string originalText;
    

    public Localization()
    {
        this.originalText = string.Empty;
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

        // Keeps the first captured text as the key, so retranslating after a language switch looks
        // up the source text, not translated text.
        if (originalText == string.Empty)
            originalText = l.text;

        l.text = Trl.Get(originalText);
        l.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
    }

    public virtual void TranslateFromStart()
    {
        var l = GetComponent(typeof(TextMesh)) as TextMesh;
        originalText = l.text;
        this.Translate();
    }
}
