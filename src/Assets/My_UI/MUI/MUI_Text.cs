using UnityEngine;

// The text of its TextMesh broken into lines of at most lineLength characters at spaces, where the language breaks lines.
[System.Serializable]
public class MUI_Text : MonoBehaviour {
	public int lineLength = 30; // set in the inspector

	public virtual void TextChanged() {
		Calculate();
	}

	public virtual void BreakNow() {
		Calculate();
	}

	public virtual void Calculate() {
		if (!MUI_data.lineBreak)
			return;
		TextMesh mesh = (TextMesh)GetComponent(typeof(TextMesh));
		string text = string.Empty;
		foreach (string paragraph in mesh.text.Split('\n')) {
			string line = null;
			foreach (string word in paragraph.Split(' ')) {
				if (line == null)
					line = word;
				else if (line.Length + 1 + word.Length > lineLength) {
					text += line + "\n";
					line = word;
				} else
					line += " " + word;
			}
			text += line + "\n";
		}
		mesh.text = text.Substring(0, text.Length - 1);
	}
}
