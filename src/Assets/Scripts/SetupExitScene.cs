/*
 * On Start, sends the base scene name to a SetSceneToLoad handler on the same object, using the
 * map variant when fromMap is set.
 */
using UnityEngine;

[System.Serializable]
public class SetupExitScene : MonoBehaviour
{
  public bool	fromMap;

  public virtual void Start()
  {
    if (fromMap) gameObject.SendMessage("SetSceneToLoad", Player.GetBaseSceneNameFromMap());
    else gameObject.SendMessage("SetSceneToLoad", Player.GetBaseSceneName());
  }
}
