// Stand-in for the ads service: keeps whether ads are removed for this player.
public class AdsManager
{
	public static bool adsRemoved = false;

	public static void UpdateRemovedAds() { adsRemoved = Player.HasRemovedAds(); }
}
