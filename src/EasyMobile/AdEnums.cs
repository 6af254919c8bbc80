/*
 * Enumerations for ad networks, ad formats and banner positions. The per-format network enums
 * reuse AdNetwork's numeric codes, so BannerAdNetwork keeps AdMob as 2 and Heyzap as 4.
 */
namespace EasyMobile
{
	public enum AdNetwork
	{
		None = 0,
		AdColony = 1,
		AdMob = 2,
		Chartboost = 3,
		Heyzap = 4,
		UnityAds = 5
	}

	public enum AdType
	{
		Banner = 0,
		Interstitial = 1,
		Rewarded = 2
	}

	public enum BannerAdNetwork
	{
		None = 0,
		AdMob = 2,
		Heyzap = 4
	}

	public enum BannerAdPosition
	{
		Top = 0,
		Bottom = 1,
		TopLeft = 2,
		TopRight = 3,
		BottomLeft = 4,
		BottomRight = 5
	}

	public enum InterstitialAdNetwork
	{
		None = 0,
		AdColony = 1,
		AdMob = 2,
		Chartboost = 3,
		Heyzap = 4,
		UnityAds = 5
	}

	public enum RewardedAdNetwork
	{
		None = 0,
		AdColony = 1,
		AdMob = 2,
		Chartboost = 3,
		Heyzap = 4,
		UnityAds = 5
	}
}
