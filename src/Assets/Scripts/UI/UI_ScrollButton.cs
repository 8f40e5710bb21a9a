/*
 * Shows one scroll's icon and amount; a click starts ScrollManager's first phase for it.
 */
using UnityEngine;

[System.Serializable]
public class UI_ScrollButton : MonoBehaviour
{
	public eScroll id;
	public Renderer icon;
	public TextMesh count;

	public virtual void Set(ScrollData sd)
	{
		id = sd.id;
		icon.material = ScrollsParam.Get(id).icon;
		count.text = "" + sd.amount;
	}

	public virtual void Click()
	{
		ScrollManager.Phase1((int)id);
	}
}
