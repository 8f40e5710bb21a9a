/*
 * Describes one scripted mission condition, whose Check tests the mission state selected by the
 * enum. The param field holds a step, a turn or a unit ID, go is a reference object, and range is
 * either a distance step or an HP threshold.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Condition
{
	public enum eCondition
	{
		turnEqual,
		stepEqual,
		unitID_destroyed,
		enemyPartyDestroyed,
		unitID_at_object,
		always_true,
		objectRemoved,
		unitID_at_object_range,
		hp_below
	}

	public Condition.eCondition condition;

	public int param;

	public GameObject go;

	public int range;

	public virtual bool Check()
	{
		bool result = false;
		if (condition == Condition.eCondition.stepEqual)
		{
			if (Mission.step == this.param)
			{
				result = true;
			}
		}
		else if (condition == Condition.eCondition.turnEqual)
		{
			if (Mission.turn == this.param)
			{
				result = true;
			}
		}
		else if (condition == Condition.eCondition.enemyPartyDestroyed)
		{
			result = UnitManager.CountUnits(eParty.enemy) < 1;
		}
		else if (condition == Condition.eCondition.unitID_destroyed)
		{
			if (UnitManager.GetUnitByID(this.param) == null)
			{
				result = true;
			}
		}
		else
		{
			Unit unit;
			if (condition == Condition.eCondition.unitID_at_object)
			{
				unit = UnitManager.GetUnitByID(this.param);
				// A missing unit makes this false. Otherwise the unit must be closer than 5 world
				// units to go.
				if (unit != null && (unit.transform.position - this.go.transform.position).magnitude < 5)
				{
					result = true;
				}
			}
			else if (condition == Condition.eCondition.unitID_at_object_range)
			{
				unit = UnitManager.GetUnitByID(this.param);
				// The radius grows in steps of 5: range 0 gives 5 and range 2 gives 15.
				if (unit != null && (unit.transform.position - this.go.transform.position).magnitude < 5 * (this.range + 1))
				{
					result = true;
				}
			}
			else if (condition == Condition.eCondition.objectRemoved)
			{
				// Unity's overloaded equality makes a destroyed object compare equal to null, so
				// this turns true once go is destroyed.
				if (this.go == null)
				{
					result = true;
				}
			}
			else if (condition == Condition.eCondition.always_true)
			{
				result = true;
			}
			else if (condition == Condition.eCondition.hp_below)
			{
				unit = UnitManager.GetUnitByID(this.param);
				// Here range is an HP threshold compared strictly: range 10 is met at 9 HP but not
				// at 10.
				if (unit != null && unit.GetHP() < this.range)
				{
					result = true;
				}
			}
		}
		return result;
	}

	public virtual void CheckData()
	{
		// Only the two unit-ID conditions are checked, and a failure only logs an error.
		if (condition == Condition.eCondition.hp_below || condition == Condition.eCondition.unitID_destroyed)
		{
			if (UnitManager.GetUnitByID(this.param) == null)
			{
				UnityEngine.Debug.LogError("brak unita o ID:" + this.param);
			}
		}
	}
}
