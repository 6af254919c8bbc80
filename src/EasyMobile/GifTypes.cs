/*
 * Scale modes for a clip player, and the field set for a Giphy upload.
 */
namespace EasyMobile
{
	public enum ClipPlayerScaleMode
	{
		None = 0,
		AutoHeight = 1,
		AutoWidth = 2
	}

	public struct GiphyUploadParams
	{
		public string localImagePath;
		public string sourceImageUrl;
		public string tags;
		public string sourcePostUrl;
		public bool isHidden;
	}
}
