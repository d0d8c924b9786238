namespace galnerix.Fingerprint
{
	/// <summary>
	/// Definitions of fingerprint impression type.
	/// </summary>
	/// <remarks>
	/// Optical Fingerprint Scanner is categorized into three types of impression type. "Live Scan Plannar",
	/// "Live Scan Rolled" and "Non-live Scan".<br/>
	/// Optical fingerprint scanners actually type in the impression type value on captured image files.
	/// Impression type value can be found in one of the image tags within a Type-4 record file.<br/>
	/// Contactless fingerprint scanners usually capture single finger in one hit, so "Live Scan Swipe" is not
	/// their choice.
	/// </remarks>
	public enum FingerImpressionType
	{
		LiveScanPlain = 0,
		LiveScanRolled = 1,
		NonliveScanPlain = 2,
		NonliveScanRolled = 3,
		/// <summary>
		/// Codes 4 to 7 have no member here; casting them yields values with no name.
		/// </summary>
		LiveScanVerticalSwipe = 8,
		Contactless = 9
	}
}
