/*
 * Loads the ScrollsParam prefab from Resources on the first Get, keeps it across scene loads, and
 * gathers the ScrollParam components of its direct children into an array. Get searches that array
 * in order and returns null for an id that has no matching child.
 */
using UnityEngine;

[System.Serializable]
public class ScrollsParam : MonoBehaviour
{
  // param calls
  private ScrollParam[]	s;

  // singleton
  [System.NonSerialized]
  static private	ScrollsParam	instance;
  [System.NonSerialized]
  static private	bool			destroyed;

  static public ScrollParam Get(eScroll id)
  {
    if (!instance) Init();

    foreach (ScrollParam sp in instance.s) if (sp.id == id) return sp;
    return null;
  }

  public virtual void OnDestroy()
  {
  }

  static public bool IsDestroyed()
  {
    return destroyed;
  }

  static public void Init()
  {
    // Only the first call creates the object; any later call returns at once.
    if (instance) return;

    if (IsDestroyed())
    {
      Debug.LogError("ScrollsParam.Init called after destroyed");
      return;
    }

    GameObject go = (GameObject)Instantiate(Resources.Load("_PARAMETERS/ScrollsParam") as GameObject);
    DontDestroyOnLoad(go);
    instance = (ScrollsParam)go.GetComponent(typeof(ScrollsParam));
    instance.InitLocal();
  }

  private void InitLocal()
  {
    int i = 0;
    // Children are counted first so the array is sized exactly to those that carry a ScrollParam.
    foreach (Transform transU in transform) if (transU.GetComponent(typeof(ScrollParam))) i++;
    if (i == 0) Debug.LogError("Missing ScrollParam children in ScrollsParam object");
    s = new ScrollParam[i];
    i = 0;
    foreach (Transform child in transform)
    {
      ScrollParam sp = (ScrollParam)child.GetComponent(typeof(ScrollParam));
      if (sp)
      {
        s[i] = sp;
        i++;
      }
    }
  }
}
