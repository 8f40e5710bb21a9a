/*
 * Holds one effect's id, remaining turns and strength, where the strength is read from
 * ScrollsParam when SetData runs. The owning unit asks the Add and Is methods for their share, and
 * NewTurn applies poison and counts the turns down.
 */
using UnityEngine;

// A scroll or potion working on the unit it hangs under, for some turns; its strength is the ScrollParam's damage.
[System.Serializable]
public class Scroll : MonoBehaviour
{
	eScroll id;
	int turns;
	int val;

	public virtual void SetData (eScroll id, int turns)
	{
		this.id = id;
		this.turns = turns;
		ScrollParam sp = ScrollsParam.Get (id);
		// With no ScrollParam, val stays 0 and the effect adds nothing.
		if (sp)
			val = sp.damage;
	}

	public virtual eScroll GetID ()
	{
		return id;
	}

	public virtual int GetTurns ()
	{
		return turns;
	}

	/// <summary>
	/// An inclusive range over the eScroll declaration order.
	/// </summary>
	bool Is (eScroll from, eScroll to)
	{
		return id >= from && id <= to;
	}

	public virtual void NewTurn ()
	{
		if (Is (eScroll.poison_30, eScroll.poison_90) || id == eScroll.poison_cloud)
			(transform.parent.GetComponent (typeof (Unit)) as Unit).Hit (val, null);
		turns--;
		// The effect is destroyed once turns drop below 1, so 3 turns last three NewTurn calls.
		if (turns < 1)
			Destroy (gameObject);
	}

	public virtual int AddMoveRange ()
	{
		return Is (eScroll.haste_3, eScroll.haste_x) ? val : 0;
	}

	public virtual float AddDamage (int attack)
	{
		if (Is (eScroll.weaponDamage50, eScroll.weaponDamage100))
			return attack * val * 0.01f;
		if (id == eScroll.weakening_50)
			return -attack * val * 0.01f;
		return 0;
	}

	public virtual int AddArmor ()
	{
		return Is (eScroll.shield_50, eScroll.shield_100) ? val : 0;
	}

	public virtual bool IsFreeze ()
	{
		return id == eScroll.freeze || id == eScroll.petrify;
	}

	public virtual int RegenerateHealth ()
	{
		return Is (eScroll.reg_5, eScroll.reg_20) ? val : 0;
	}
}
