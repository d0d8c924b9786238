namespace galnerix.Fingerprint
{
	/// <summary>
	/// The definitions of pixel arrangement/compression style in Fingerprint Image.
	/// </summary>
	/// <remarks>
	/// The representation and compression algorithm of fingerprint image is mentioned
	/// in ANSI/INCITS 381-2004:ANSI/NIST-ITL 1a-1997 Type-4 file format.
	/// </remarks>
	public enum FingerImageCompressionAlgorithm
	{
		/// <summary>
		/// No compression, image is pixel packed. (bpp is 4 or 8)
		/// </summary>
		Uncompressed = 0,
		/// <summary>
		/// No compression, image is pixel expanded. (bpp is 8).
		/// </summary>
		UncompressedPacked = 1,
		/// <summary>
		/// Compression by WSQ (WaveLet Scalar Quantization) method.
		/// </summary>
		CompressedWSQ = 2,
		/// <summary>
		/// Compression by JPEG method.
		/// </summary>
		CompressedJPEG = 3,
		/// <summary>
		/// Compression by JPEG2000 method.
		/// </summary>
		CompressedJPEG2000 = 4,
		/// <summary>
		/// Compression by PNG method.
		/// </summary>
		PNG = 5
	}
}
