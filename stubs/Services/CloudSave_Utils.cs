// Stand-in for the cloud save service's helpers.
public class CloudSave_Utils
{
	public static string GetUrlWithSecureProtocol(string url)
	{
		return url.StartsWith("http://") ? "https://" + url.Substring(7) : url;
	}
}
