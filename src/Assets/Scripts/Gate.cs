using UnityEngine;

// A gate (on a gate unit): open for its own side's turn, closed for the others.
[System.Serializable]
public class Gate : MonoBehaviour
{
	public static void StartTurn (eParty party)
	{
		Gate[] gates = FindObjectsOfType (typeof (Gate)) as Gate[];
		foreach (Gate g in gates)
		{
			Unit u = g.GetComponent (typeof (Unit)) as Unit;
			if (!u || !u.IsAlive ())
				continue;
			if (u.party == party)
				u.HideGate ();
			else
				u.ShowGate ();
		}
	}
}
