// Stand-in for the cloud save service's settings.
public class CloudSave_Config
{
	public static string cloudSaveSceneName = "cloudsave";
}
