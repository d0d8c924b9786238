namespace galnerix.Fingerprint
{
	/// <summary>
	/// Qualities of fingerprint image.
	/// </summary>
	public enum FingerImageQuality
	{
		/// <summary>
		/// Low.
		/// </summary>
		Low = 20,
		/// <summary>
		/// Fair.
		/// </summary>
		Fair = 40,
		/// <summary>
		/// Good.
		/// </summary>
		Good = 60,
		/// <summary>
		/// Very good.
		/// </summary>
		VeryGood = 80,
		/// <summary>
		/// Excellent.
		/// </summary>
		Excellent = 100,
		/// <summary>
		/// Not reported.
		/// </summary>
		NotReported = 254,
		/// <summary>
		/// Fail to compute. Reserved 255.
		/// </summary>
		FailedToCompute = 255
	}
}
