/*
 * Update shows the open button. Once the wall has finished initialising, it pays gold for each
 * installed but unrewarded offer, saves, and rebuilds the window if it is open. rewardsChecked
 * blocks repeats until Refresh clears it after an install. Open clones the template row once per
 * offer, finds each cloned part through Part, and starts icon downloads as coroutines.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// The offer wall's window: a row a offer; an installed app gives its gold once.
[System.Serializable]
public class UI_OfferWall : MonoBehaviour
{
	// set in the inspector
	public GameObject window;
	public GameObject openButton;
	public OfferWallItemObject row; // its group is the template row in the scene
	private List<OfferWallItemObject> rows = new List<OfferWallItemObject>();
	/// <summary>
	/// True once the current reward pass has run.
	/// </summary>
	private bool rewardsChecked;

	[System.NonSerialized]
	public static UI_OfferWall instance;

	// what OfferWall calls when its check has run again after an install
	class Refresh : Boo.Lang.ICallable
	{
		public object Call(object[] args)
		{
			// Makes the next Update run the reward pass again.
			instance.rewardsChecked = false;
			return null;
		}
	}

	public virtual void Awake()
	{
		instance = this;
		// The template stays hidden; only its copies are shown.
		row.group.SetActive(false);
	}

	public virtual void Update()
	{
		OfferWall wall = OfferWall.instance;
		openButton.SetActive(wall && wall.IsOpenButtonVisible());
		if (!wall || !wall.IsInitializationFinished() || rewardsChecked)
			return;
		rewardsChecked = true;
		foreach (OfferWallItem offer in wall.GetOfferItems())
			if (offer.installed && !offer.rewarded)
			{
				// The offer is marked rewarded before the gold is added, then saved at once.
				wall.GiveAppReward(offer);
				Player.AddGold(offer.goldReward);
				Player.SaveImmediatelyAfterImportantChange();
			}
		// Rebuilds the open list so paid offers show the rewarded text.
		if (window.activeSelf)
			Open();
	}

	public virtual void Open()
	{
		window.SetActive(true);
		// The old rows are destroyed before the rebuild.
		foreach (OfferWallItemObject r in rows)
			Destroy(r.group);
		rows.Clear();
		Vector3 pos = row.group.transform.position;
		foreach (OfferWallItem offer in OfferWall.instance.GetOfferItems())
		{
			OfferWallItemObject r = new OfferWallItemObject();
			r.offer = offer;
			// The first row sits at the template position, and each later row at the previous
			// row's nextPos marker.
			r.group = (GameObject)Instantiate(row.group, pos, row.group.transform.rotation);
			r.group.transform.parent = row.group.transform.parent;
			r.group.SetActive(true);
			r.name = (TextMesh)Part(row.name.gameObject, r.group).GetComponent(typeof(TextMesh));
			r.installInfo = (TextMesh)Part(row.installInfo.gameObject, r.group).GetComponent(typeof(TextMesh));
			r.icon = Part(row.icon, r.group);
			r.button = Part(row.button, r.group);
			r.descriptionButton = Part(row.descriptionButton, r.group);
			r.nextPos = Part(row.nextPos, r.group);
			r.name.text = offer.name;
			r.installInfo.text = offer.rewarded ? Trl.Get("tOfferRewarded") : Trl.GetFormat("tOfferReward", string.Empty + offer.goldReward);
			((MUI_click_CallFunction_String)r.button.GetComponent(typeof(MUI_click_CallFunction_String))).SetParam(offer.id);
			((MUI_click_CallFunction_String)r.descriptionButton.GetComponent(typeof(MUI_click_CallFunction_String))).SetParam(offer.id);
			StartCoroutine(ShowIcon(r));
			rows.Add(r);
			pos = r.nextPos.transform.position;
		}
	}

	// the copy of a part of the template row in a row
	GameObject Part(GameObject part, GameObject group)
	{
		string path = part.name;
		// Builds the template part's path below the group, such as "Texts/Label", and finds the
		// same path in the clone; the part must lie under the template group.
		for (Transform t = part.transform.parent; t != row.group.transform; t = t.parent)
			path = t.name + "/" + path;
		return group.transform.Find(path).gameObject;
	}

	IEnumerator ShowIcon(OfferWallItemObject r)
	{
		// Downloads only when there is no texture and no earlier failure.
		if (!r.offer.iconTexture && !r.offer.iconTextureDownloadFailed)
			yield return StartCoroutine(OfferWall.instance.DownloadIconTexture(r.offer));
		if (r.offer.iconTexture && r.icon)
			r.icon.renderer.material.SetTexture("_MainTex", r.offer.iconTexture);
	}

	public virtual void Install(string id)
	{
		// Refresh is the callback that reopens the reward check.
		StartCoroutine(OfferWall.instance.InstallApp(OfferWall.instance.GetOfferByID(id), new Refresh()));
	}

	public virtual void ShowDescription(string id)
	{
		InfoWindow.Show(OfferWall.instance.GetOfferByID(id).description);
	}
}
