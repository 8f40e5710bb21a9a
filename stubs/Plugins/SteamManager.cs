// Stand-in for the Steamworks.NET SteamManager: this build runs without Steam.
public class SteamManager
{
	public static bool Initialized { get { return false; } }
}
