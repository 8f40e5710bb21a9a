// Build target flags: this build is the Linux desktop one.
public class Platform
{
	/// <summary>
	/// Only this flag and keyboardAvailable are true; every other target, store and build flag
	/// below is false.
	/// </summary>
	public static bool linuxStandalone = true;
	public static bool keyboardAvailable = true;

	/// <summary>
	/// These are static fields, not constants, so they can be reassigned at run time.
	/// </summary>
	public static bool winStandalone = false;
	public static bool macOsStandalone = false;
	public static bool winStore = false;
	public static bool winPhone = false;
	public static bool iOS = false;
	public static bool android = false;
	public static bool google = false;
	public static bool amazonAppstore = false;
	public static bool amazonUnderground = false;
	public static bool androidAppsClub = false;
	public static bool androidLeTang = false;
	public static bool androidXiaomi = false;
	public static bool steam = false;
	public static bool noAds = false;
	public static bool testVersionWithoutSaves = false;
}
