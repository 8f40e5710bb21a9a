using UnityEngine;

[System.Serializable]
public class UI_Teleport : MonoBehaviour
{
	public GameObject slotPrefab; // a UI_UnitSlot, set in the inspector
	public Vector3 slotStep;      // from one slot to the next
	private GameObject[] slots;

	[System.NonSerialized]
	public static UI_Teleport instance;

	public virtual void Awake()
	{
		instance = this;
		gameObject.SetActive(false);
	}

	// one slot per unit the player has; its count is how many of them can come through now
	public static void Show()
	{
		instance.gameObject.SetActive(true);
		if (instance.slots != null)
			foreach (GameObject s in instance.slots)
				Destroy(s);
		Unit[] units = UnitLoader.GetAvailablePlayerUnits();
		instance.slots = new GameObject[units == null ? 0 : units.Length];
		int capacity = Teleport.GetCapacity();
		for (int i = 0; i < instance.slots.Length; i++)
		{
			GameObject slot = (GameObject)Instantiate(instance.slotPrefab, instance.slotPrefab.transform.position + instance.slotStep * i, instance.slotPrefab.transform.rotation);
			slot.transform.parent = instance.transform;
			slot.SetActive(true);
			int count = Mathf.Min(capacity, Upgrades.GetParam((int)units[i].upgrade).GetUnitsCount() - Teleport.GetTeleportedUnitsCount((int)units[i].upgrade));
			((UI_UnitSlot)slot.GetComponent(typeof(UI_UnitSlot))).Setup(units[i], count);
			instance.slots[i] = slot;
		}
	}

	public virtual void Hide()
	{
		gameObject.SetActive(false);
	}
}
