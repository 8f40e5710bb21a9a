/*
 * Chests grant scrolls and gold when a hero reaches one, then are destroyed after the message box
 * closes. Each removal is recorded as a coded 5-unit grid cell in shared static state. The save
 * string lists these codes, and loading destroys every chest in a listed cell.
 */
using UnityEngine;
using System.Collections;

public class Chest : MonoBehaviour 
{
	/// <summary>
	/// Grid codes of destroyed chests; only the first removedNum entries are used, and the array
	/// doubles when full.
	/// </summary>
	static public int[] removed;
	static public int removedNum;

	public bool randomSkirmishChest;
	public eScroll scroll;
	public int scrollCount = 1;

	public eScroll scroll2;
	public int scroll2Count;
	public int goldMin, goldMax;

	public string playDialog = "";

	static Chest[] chests;
	
	public virtual void Awake () 
	{
		// Clearing the cache makes Check rescan the scene on its next call.
		chests = null;
		if (removed==null) removed = new int[16];
		removedNum = 0;
	}
	
	public virtual void Get (bool hero)
	{
		if (!hero)
			MessageBox.Show (Trl.Get ("tChestHeroInfo"));
		else
		{
			string str = Trl.Get ("tChestOpened")+"\n";
			if (scroll != eScroll.none)
			{
				Mission.AddScroll (scroll, scrollCount);
				UI_ScrollsWindow.UpdateButtons ();
				var si = (int)scroll;
				if (scrollCount > 1) str += scrollCount + "x " + Trl.Get ("tScroll_"+si);
				else str += Trl.Get ("tScroll_"+si);
			}
			if (scroll2 != eScroll.none && scroll2Count > 0)
			{
				Mission.AddScroll (scroll2, scroll2Count);
				UI_ScrollsWindow.UpdateButtons ();
				var si = (int)scroll2;
				if (scroll2Count > 1) str += "\n" + scroll2Count + "x " + Trl.Get ("tScroll_"+si);
				else str += "\n" + Trl.Get ("tScroll_"+si);
			}
			// The integer Random.Range excludes its maximum, so the +1 lets goldMax itself be
			// rolled.
			int gold = Random.Range (goldMin, goldMax+1);
			if (gold > 0)
			{
				Mission.AddGold (gold);
				str += "\n" + Trl.Get ("tChestCoins") + " " + gold;
			}
			MessageBox.Show (str);

			StartCoroutine (LateRemove ());
		}
	}

	public virtual IEnumerator LateRemove()
	{
		while (MessageBox.IsVisible()) yield return null;
		FightManager.ClearUndoMove ();
		if (playDialog != "") Dialogue.Show (playDialog);
		Remove (this);
	}
	
	static public void Check (Vector3 pos, bool hero)
	{
		if (chests==null) chests = GameObject.FindObjectsOfType (typeof(Chest)) as Chest[];
		if (chests.Length < 1) return;
		// Only the first chest within 5 units (squared 25) is opened.
		foreach (Chest c in chests)
			if (c)
				if ((c.transform.position-pos).sqrMagnitude < 25)
				{
					c.Get (hero);
					break;
				}
	}
	
	static public int ReducePos (Vector3 pos)
	{
		// Casting truncates, so (12, 0, 37) gives x 2 and z 7, code 407.
		int x = (int)(pos.x/5);
		int z = (int)(pos.z/5);
		return x*200 + z;
	}
	
	static public void Remove (Chest c)
	{
		if (removed==null)
		{
			removed = new int[16];
			removedNum = 0;
		}
		if (removedNum == removed.Length) System.Array.Resize (ref removed, removed.Length*2);
		removed[removedNum] = ReducePos(c.transform.position);
		removedNum++;
		Destroy (c.gameObject);
	}
	
	static public string GetSaveString ()
	{
		// Format is the count followed by each code, all ending in '@', for example "2@407@1210@".
		string str = "" + removedNum + "@";
		for (int i=0; i<removedNum; i++)
			str += removed[i] + "@";
		return str;
	}
	
	static public void LoadFromString (string str)
	{
		if (removed==null) removed = new int[16];
		removedNum = 0;
		string[] ar = str.Split ('@');
		int r = int.Parse (ar[0]);
		if (r == 0) return;
		Chest[] cs = GameObject.FindObjectsOfType (typeof(Chest)) as Chest[];
		if (cs == null) return;
		// Remove records each match again, so the list rebuilds as chests are destroyed.
		for (int i=0; i<r; ++i)
		{
			int rp = int.Parse (ar[i+1]);
			foreach (Chest c in cs)
				if (c)
					if (rp == ReducePos(c.transform.position))
						Remove (c);
		}
	}
}
