using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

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
			Condition[] array = conditions;
			conditions = new Condition[UnityScript.Lang.Extensions.get_length(array) + 1];
			int num = 0;
			while (num < UnityScript.Lang.Extensions.get_length(array))
			{
				conditions[num] = array[num];
				num++;
			}
			conditions[num] = new Condition();
		}
	}

	public virtual void RemoveCondition()
	{
		if (conditions != null && removeNum >= 1 && removeNum <= UnityScript.Lang.Extensions.get_length(conditions))
		{
			if (UnityScript.Lang.Extensions.get_length(conditions) == 1 && removeNum == 1)
			{
				conditions = null;
			}
			else if (UnityScript.Lang.Extensions.get_length(conditions) != 1)
			{
				int i = removeNum - 1;
				removeNum = 0;
				conditions[i] = conditions[UnityScript.Lang.Extensions.get_length(conditions) - 1];
				Condition[] array = conditions;
				conditions = new Condition[UnityScript.Lang.Extensions.get_length(array) - 1];
				for (i = 0; i < UnityScript.Lang.Extensions.get_length(array) - 1; i++)
				{
					conditions[i] = array[i];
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
			Action[] array = actions;
			actions = new Action[UnityScript.Lang.Extensions.get_length(array) + 1];
			int num = 0;
			while (num < UnityScript.Lang.Extensions.get_length(array))
			{
				actions[num] = array[num];
				num++;
			}
			actions[num] = new Action();
		}
	}

	public virtual void RemoveAction()
	{
		if (actions != null && removeNum >= 1 && removeNum <= UnityScript.Lang.Extensions.get_length(actions))
		{
			if (UnityScript.Lang.Extensions.get_length(actions) == 1 && removeNum == 1)
			{
				actions = null;
			}
			else if (UnityScript.Lang.Extensions.get_length(actions) != 1)
			{
				int i = removeNum - 1;
				removeNum = 0;
				actions[i] = actions[UnityScript.Lang.Extensions.get_length(actions) - 1];
				Action[] array = actions;
				actions = new Action[UnityScript.Lang.Extensions.get_length(array) - 1];
				for (i = 0; i < UnityScript.Lang.Extensions.get_length(array) - 1; i++)
				{
					actions[i] = array[i];
				}
			}
		}
	}

	public virtual void TestLogic()
	{
		Condition current;
		int num = 0;
		Condition[] array = conditions ?? new Condition[0];
		for (int num2 = ((System.Array)array).Length; num < num2; num++)
		{
			current = array[num];
			current.CheckData();
		}
		Action current2;
		int num3 = 0;
		Action[] array2 = actions ?? new Action[0];
		for (int num4 = ((System.Array)array2).Length; num3 < num4; num3++)
		{
			current2 = array2[num3];
			current2.CheckData();
		}
	}

	public virtual void StepLogic()
	{
		Condition current;
		Action current2;
		if (isActive)
		{
			if (conditions != null)
			{
				int num = 0;
				Condition[] array = conditions;
				for (int num2 = ((System.Array)array).Length; num < num2; num++)
				{
					current = array[num];
					if (!current.Check())
					{
						return;
					}
				}
			}
			isActive = false;
			int num3 = 0;
			Action[] array2 = actions ?? new Action[0];
			for (int num4 = ((System.Array)array2).Length; num3 < num4; num3++)
			{
				current2 = array2[num3];
				current2.Execute();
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
		Gizmos.DrawWireSphere(((Component)this).transform.position, 6f);
	}

	public virtual void OnDrawGizmos()
	{
		bool flag = isActive;
		if (flag)
		{
			Gizmos.color = Color.green;
		}
		else
		{
			Gizmos.color = Color.grey;
		}
		Gizmos.DrawSphere(((Component)this).transform.position, 5f);
		if (actions != null && UnityScript.Lang.Extensions.get_length(actions) > 0)
		{
			Action current;
			int num = 0;
			Action[] array = actions;
			for (int num2 = ((System.Array)array).Length; num < num2; num++)
			{
				current = array[num];
				if (current != null)
				{
					Action.eAction action = current.action;
					flag = action == Action.eAction.activateNode;
					if (!flag)
					{
						action = current.action;
						flag = action == Action.eAction.deactivateNode;
					}
					if (flag)
					{
						Gizmos.color = Color.grey;
						action = current.action;
						flag = action == Action.eAction.deactivateNode;
						if (flag)
						{
							Gizmos.color = Color.blue;
						}
						flag = (UnityEngine.Object)current.go != (UnityEngine.Object)null;
						if (flag)
						{
							Gizmos.DrawLine(((Component)this).transform.position, current.go.transform.position);
						}
						else
						{
							Gizmos.color = Color.red;
							Gizmos.DrawLine(((Component)this).transform.position, ((Component)this).transform.position + new Vector3(15f, 5f, 0f));
						}
					}
				}
			}
		}
	}

	public virtual void Main()
	{
	}
}

[Serializable]
public class MissionLogicEditor : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
