/*
 * Holds one mission logic node as a scene component. It keeps editable lists of conditions and
 * actions, and each add or remove rebuilds the array by copying. While the node is active, a step
 * runs every action once all conditions pass. ActiveNode and DeactiveNode set the isActive flag
 * that StepLogic reads and clears, and the editor gizmos draw that flag and the links to the nodes
 * the actions switch.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionLogic : MonoBehaviour
{
	[NonSerialized]
	public static bool[] cInt = new bool[]{true, true, true, false, true, false, false, true, true};
	[NonSerialized]
	public static bool[] cRan = new bool[]{false, false, false, false, false, false, false, true, true};
	[NonSerialized]
	public static bool[] cObj = new bool[]{false, false, false, false, true, false, true, true, false};
	[NonSerialized]
	public static bool[] aInt = new bool[]{false, false, true, false, false, false, false, true, true, true, false, true, false, false, false, false, false, false, true};
	[NonSerialized]
	public static bool[] aStr = new bool[]{false, true, false, false, false, true, true, false, false, false, false, false, false, false, false, false, false, false, false};
	[NonSerialized]
	public static bool[] aObj = new bool[]{true, false, false, false, false, false, false, false, true, false, true, false, false, false, false, false, false, false, false};
	[NonSerialized]
	public static bool[] aClp = new bool[]{false, false, false, false, false, true, false, false, false, false, false, false, false, false, false, false, false, false, false};
	/// <summary>
	/// One-based index of the entry that RemoveCondition or RemoveAction deletes; values outside 1
	/// to the array length make those calls do nothing.
	/// </summary>
	public int removeNum;
	public bool isActive;
	public Condition[] conditions;
	public Action[] actions;

	public virtual void AddCondition()
	{
		if (conditions == null)
		{
			conditions = new Condition[1];
			conditions[0] = new Condition();
		}
		else
		{
			// Grows the array by one, copying the old entries in order and appending a new
			// Condition at the end; a null array becomes a one-element array.
			Condition[] old = conditions;
			conditions = new Condition[old.Length + 1];
			int i = 0;
			while (i < old.Length)
			{
				conditions[i] = old[i];
				i++;
			}
			conditions[i] = new Condition();
		}
	}

	public virtual void RemoveCondition()
	{
		if (conditions != null && removeNum >= 1 && removeNum <= conditions.Length)
		{
			// Removing the only entry sets the array to null rather than empty, which is the state
			// AddCondition checks for.
			if (conditions.Length == 1 && removeNum == 1)
			{
				conditions = null;
			}
			else if (conditions.Length != 1)
			{
				int i = removeNum - 1;
				removeNum = 0;
				// Moves the last entry into the removed slot, then copies all but the last into a
				// shorter array, so order is not kept: removing 2 from A,B,C gives A,C.
				conditions[i] = conditions[conditions.Length - 1];
				Condition[] old = conditions;
				conditions = new Condition[old.Length - 1];
				for (i = 0; i < old.Length - 1; i++)
				{
					conditions[i] = old[i];
				}
			}
		}
	}

	public virtual void AddAction()
	{
		if (actions == null)
		{
			actions = new Action[1];
			actions[0] = new Action();
		}
		else
		{
			Action[] old = actions;
			actions = new Action[old.Length + 1];
			int i = 0;
			while (i < old.Length)
			{
				actions[i] = old[i];
				i++;
			}
			actions[i] = new Action();
		}
	}

	public virtual void RemoveAction()
	{
		if (actions != null && removeNum >= 1 && removeNum <= actions.Length)
		{
			if (actions.Length == 1 && removeNum == 1)
			{
				actions = null;
			}
			else if (actions.Length != 1)
			{
				int i = removeNum - 1;
				removeNum = 0;
				actions[i] = actions[actions.Length - 1];
				Action[] old = actions;
				actions = new Action[old.Length - 1];
				for (i = 0; i < old.Length - 1; i++)
				{
					actions[i] = old[i];
				}
			}
		}
	}

	public virtual void TestLogic()
	{
		// Null arrays count as empty, so a node with no conditions or actions passes.
		foreach (Condition condition in conditions ?? new Condition[0])
		{
			condition.CheckData();
		}
		foreach (Action action in actions ?? new Action[0])
		{
			action.CheckData();
		}
	}

	public virtual void StepLogic()
	{
		if (isActive)
		{
			if (conditions != null)
			{
				foreach (Condition condition in conditions)
				{
					// A failing condition returns early and leaves the node active, so the check
					// repeats on the next call.
					if (!condition.Check())
					{
						return;
					}
				}
			}
			// Cleared before the actions run, so they fire once per activation; with no conditions
			// they fire on the first active call.
			isActive = false;
			foreach (Action action in actions ?? new Action[0])
			{
				action.Execute();
			}
		}
	}

	public virtual void ActiveNode()
	{
		isActive = true;
	}

	public virtual void DeactiveNode()
	{
		isActive = false;
	}

	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, 6f);
	}

	public virtual void OnDrawGizmos()
	{
		if (isActive)
		{
			Gizmos.color = Color.green;
		}
		else
		{
			Gizmos.color = Color.grey;
		}
		Gizmos.DrawSphere(transform.position, 5f);
		if (actions != null && actions.Length > 0)
		{
			foreach (Action current in actions)
			{
				if (current != null)
				{
					// Only activate and deactivate actions draw a link: grey for activate, blue
					// for deactivate, and a red stub toward +15,+5 when no target is set.
					if (current.action == Action.eAction.activateNode || current.action == Action.eAction.deactivateNode)
					{
						Gizmos.color = Color.grey;
						if (current.action == Action.eAction.deactivateNode)
						{
							Gizmos.color = Color.blue;
						}
						if (current.go != null)
						{
							Gizmos.DrawLine(transform.position, current.go.transform.position);
						}
						else
						{
							Gizmos.color = Color.red;
							Gizmos.DrawLine(transform.position, transform.position + new Vector3(15f, 5f, 0f));
						}
					}
				}
			}
		}
	}
}

[Serializable]
public class MissionLogicEditor : MonoBehaviour
{
}
