using CodeStage.AntiCheat.ObscuredTypes;

// Sets up the protected prefs (offer rewards and the like) before anything reads them.
public class AntiCheat
{
	public static void Initialize()
	{
		ObscuredPrefs.SetNewCryptoKey("HexHeroes");
	}
}
