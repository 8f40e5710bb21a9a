// Stand-in for the cloud save service's controller: nobody signs in on this machine.
public class CloudSave_Controller
{
	public static readonly CloudSave_Controller Instance = new CloudSave_Controller();

	public virtual bool IsLoggingIn() { return false; }
}
