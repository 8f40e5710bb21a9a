/*
 * Describes one scripted mission action, where the chosen enum value decides how Execute uses the
 * shared fields. The id field is a unit ID or a step number, str is a dialogue key, go is a node
 * or destination object, and clip is a voice line. Execute drives dialogue, node activation, the
 * mission step, victory or defeat, unit party and state changes, and the camera. CheckData only
 * logs errors for missing data and changes nothing.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Action
{
	/// <summary>
	/// Unity stores enum fields by their numeric value, so inserting or reordering members here
	/// shifts the actions already set in scenes.
	/// </summary>
	public enum eAction
	{
		activateNode,
		showDialog,
		setStep,
		defeat,
		victory,
		showDialogVO,
		showDialogAndVictory,
		setUnitNeutral,
		moveUnitTo,
		removeUnit,
		deactivateNode,
		healUnit,
		none,
		changeFriendToPlayer,
		changeNeutralToPlayer,
		changeNeutralToFriend,
		changeNeutralToEnemy,
		extendEnemyViewRange,
		look_at_unitID
	}

	public Action.eAction action;

	public int id;

	public string str;

	public GameObject go;

	public AudioClip clip;

	public virtual void Execute()
	{
		if (action == Action.eAction.showDialogVO)
		{
			Dialogue.Show(this.str, this.clip);
		}
		else if (action == Action.eAction.showDialog)
		{
			Dialogue.Show(this.str);
		}
		else if (action == Action.eAction.showDialogAndVictory)
		{
			Dialogue.ShowVictory(this.str);
		}
		else if (action == Action.eAction.activateNode)
		{
			if (null != this.go)
			{
				this.go.SendMessage("ActiveNode");
			}
		}
		else if (action == Action.eAction.deactivateNode)
		{
			if (null != this.go)
			{
				this.go.SendMessage("DeactiveNode");
			}
		}
		else if (action == Action.eAction.setStep)
		{
			Mission.step = this.id;
		}
		else if (action == Action.eAction.defeat)
		{
			UI_Victory.Defeat();
		}
		else if (action == Action.eAction.victory)
		{
			// The mission nodes are deactivated before the victory screen is shown.
			Mission.StopLogic();
			UI_Victory.Victory();
		}
		else
		{
			Unit unitByID;
			if (action == Action.eAction.setUnitNeutral)
			{
				unitByID = UnitManager.GetUnitByID(this.id);
				if (null != unitByID)
				{
					unitByID.SetParty(eParty.neutral);
				}
			}
			else if (action == Action.eAction.moveUnitTo)
			{
				unitByID = UnitManager.GetUnitByID(this.id);
				if (null != unitByID)
				{
					// Requires go to be assigned, because only the unit lookup is guarded.
					unitByID.MoveTo(this.go.transform.position);
				}
			}
			else if (action == Action.eAction.removeUnit)
			{
				unitByID = UnitManager.GetUnitByID(this.id);
				if (null != unitByID)
				{
					Object.Destroy(unitByID.gameObject);
				}
			}
			else if (action == Action.eAction.healUnit)
			{
				unitByID = UnitManager.GetUnitByID(this.id);
				if (null != unitByID)
				{
					unitByID.Heal(unitByID.GetMaxHeal());
				}
			}
			else if (action == Action.eAction.changeFriendToPlayer)
			{
				UnitManager.ChangeParty(eParty.friend, eParty.player);
			}
			else if (action == Action.eAction.changeNeutralToPlayer)
			{
				UnitManager.ChangeParty(eParty.neutral, eParty.player);
				// The camera boundaries are recomputed after these two party changes, but not
				// after the change to enemy.
				CameraMove.UpdateBoundaries();
			}
			else if (action == Action.eAction.changeNeutralToFriend)
			{
				UnitManager.ChangeParty(eParty.neutral, eParty.friend);
				CameraMove.UpdateBoundaries();
			}
			else if (action == Action.eAction.changeNeutralToEnemy)
			{
				UnitManager.ChangeParty(eParty.neutral, eParty.enemy);
			}
			else if (action == Action.eAction.extendEnemyViewRange)
			{
				UnitManager.ExtendViewRange(eParty.enemy);
			}
			else if (action == Action.eAction.look_at_unitID && (null != (unitByID = UnitManager.GetUnitByID(this.id))))
			{
				CameraMove.LookAt(unitByID.transform.position);
			}
		}
	}

	public virtual void CheckData()
	{
		if (action == Action.eAction.showDialog)
		{
			// An empty key and a key unknown to Trl log the same error. showDialogVO and
			// showDialogAndVictory get no check.
			if (string.IsNullOrEmpty(this.str))
			{
				UnityEngine.Debug.LogError("brak dialogu: " + this.str);
			}
			else if (!Trl.Has(this.str))
			{
				UnityEngine.Debug.LogError("brak dialogu: " + this.str);
			}
		}
		else if (action == Action.eAction.deactivateNode || action == Action.eAction.activateNode)
		{
			if (null == this.go)
			{
				UnityEngine.Debug.LogError("brak node to activate");
			}
		}
		else if (action == Action.eAction.setStep)
		{
			if (this.id < 0)
			{
				UnityEngine.Debug.LogError("zly step num: " + this.id);
			}
		}
		else
		{
			Unit unitByID;
			// setUnitNeutral, healUnit and removeUnit need only a valid unit ID, while moveUnitTo
			// also needs go. Every other action passes unchecked.
			if (action != Action.eAction.setUnitNeutral && action != Action.eAction.healUnit && action != Action.eAction.removeUnit)
			{
				if (action == Action.eAction.moveUnitTo)
				{
					unitByID = UnitManager.GetUnitByID(this.id);
					if (null == unitByID)
					{
						UnityEngine.Debug.LogError("brak unita o id: " + this.id);
					}
					if (null == this.go)
					{
						UnityEngine.Debug.LogError("brak obiektu w akcji: " + this.action);
					}
				}
			}
			else
			{
				unitByID = UnitManager.GetUnitByID(this.id);
				if (null == unitByID)
				{
					UnityEngine.Debug.LogError("brak unita o id: " + this.id);
				}
			}
		}
	}
}
