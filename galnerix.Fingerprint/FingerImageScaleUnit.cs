namespace galnerix.Fingerprint
{
	/// <summary>
	/// Definition of Pixel Density.
	/// </summary>
	public enum FingerImageScaleUnit
	{
		/// <summary>
		/// Pixel(Dot) per inch.
		/// </summary>
		PixelsPerInch = 1,
		/// <summary>
		/// Pixel(Dot) per centimeter.
		/// </summary>
		PixelsPerCentimeter = 2
	}
}
