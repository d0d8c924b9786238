namespace galnerix.Fingerprint
{
	/// <summary>
	/// Definitions of fingerprint image record format.
	/// </summary>
	public enum FingerImageRecordFormat
	{
		/// <summary>
		/// Unknown format.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// ANSI/INCITS 381:2004
		/// </summary>
		Incits381 = 1,
		/// <summary>
		/// ISO/IEC 19794-4
		/// </summary>
		Iso19794 = 2,
		/// <summary>
		/// ANSI/INCITS 381-2009
		/// </summary>
		Incits381_2009 = 3
	}
}
