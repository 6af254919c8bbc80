/*
 * In-app purchase enumerations: the Android store targeted, with NotSpecified as 3, product kinds,
 * and store identifiers.
 */
namespace EasyMobile
{
	public enum IAPAndroidStore
	{
		GooglePlay = 0,
		AmazonAppStore = 1,
		SamsungApps = 2,
		NotSpecified = 3
	}

	public enum IAPProductType
	{
		Consumable = 0,
		NonConsumable = 1,
		Subscription = 2
	}

	public enum IAPStore
	{
		AmazonApps = 0,
		AppleAppStore = 1,
		GooglePlay = 2,
		MacAppStore = 3,
		SamsungApps = 4,
		WindowsStore = 5
	}
}
