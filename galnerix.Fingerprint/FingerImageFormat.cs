namespace galnerix.Fingerprint
{
	/// <summary>
	/// Definitions of Fingerprint Image File/Format.
	/// </summary>
	public enum FingerImageFormat
	{
		/// <summary>
		/// Unknown format. (for ExtractFingerprintImage)
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Bitmap file.
		/// </summary>
		BMP = 1,
		/// <summary>
		/// PNG file.
		/// </summary>
		PNG = 2,
		/// <summary>
		/// TIFF file.
		/// </summary>
		TIFF = 3,
		/// <summary>
		/// JPEG file.
		/// </summary>
		JPEG = 4,
		/// <summary>
		/// JPEG2000 file.
		/// </summary>
		JPEG2000 = 5,
		/// <summary>
		/// Wavelet Scalar Quantized data.
		/// </summary>
		WSQ = 6,
		/// <summary>
		/// Raw data format used by old fingerprint scanner devices.
		/// </summary>
		IHead = 7
	}
}
