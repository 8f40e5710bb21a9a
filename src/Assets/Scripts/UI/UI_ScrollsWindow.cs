/*
 * Rebuilds a row of scroll buttons from the mission's scrolls merged with the player's, one button
 * per entry of the merged set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UI_ScrollsWindow : MonoBehaviour
{
	public GameObject button;
	public float spacing = 1.2f;

	private List<GameObject> buttons = new List<GameObject>();

	[System.NonSerialized]
	static UI_ScrollsWindow instance;

	public virtual void Awake()
	{
		instance = this;
		button.SetActive(false);
	}

	public virtual void Start()
	{
		UpdateButtons();
	}

	public static void UpdateButtons()
	{
		if (instance) instance.Build();
	}

	public virtual void Build()
	{
		foreach (GameObject b in buttons) Destroy(b);
		buttons.Clear();
		// A fresh set, so the player's own Scrolls are not changed.
		Scrolls all = new Scrolls();
		Add(all, Mission.GetScrolls());
		Add(all, Player.GetScrolls());
		ScrollData[] a = all.GetScrollsArray();
		// No scrolls leave the row empty.
		if (a == null) return;
		for (int i = 0; i < a.Length; i++)
		{
			GameObject b = (GameObject)Instantiate(button);
			b.transform.parent = transform;
			// Buttons run right from the window origin, spacing apart.
			b.transform.localPosition = new Vector3(i * spacing, 0, 0);
			b.SetActive(true);
			b.GetComponent<UI_ScrollButton>().Set(a[i]);
			buttons.Add(b);
		}
	}

	void Add(Scrolls all, Scrolls s)
	{
		// A null set or array adds nothing.
		ScrollData[] a = s == null ? null : s.GetScrollsArray();
		if (a != null) foreach (ScrollData sd in a) all.AddScroll(sd.id, sd.amount, true);
	}
}
