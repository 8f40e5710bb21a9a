// Stand-in for the cloud save service's sign-in scene (CloudSave_Config.cloudSaveSceneName):
// nobody being signed in, it sends the player back through the game's interface.
using UnityEngine;

public class CloudSave_Scene : MonoBehaviour
{
	public CloudSave_Game game = new CloudSave_Game();

	public virtual void Start()
	{
		if (!CloudSave_Controller.Instance.IsLoggingIn())
			game.BackToMainMenuScene();
	}
}
