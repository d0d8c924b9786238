namespace galnerix.Fingerprint
{
	/// <summary>
	/// Modelization methods of fingerprint template.
	/// </summary>
	public enum FingerTemplateFormat
	{
		/// <summary>
		/// Unknown format
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// ANSI INCITS 378
		/// </summary>
		Incits378 = 1,
		/// <summary>
		/// ISO/IEC 19794
		/// </summary>
		Iso19794 = 2,
		/// <summary>
		/// ISO/IEC 19794 CompactCard
		/// </summary>
		Iso19794CompactCard = 3,
		/// <summary>
		/// ANSI/INCITS 378-2009
		/// </summary>
		Incits378_2009 = 4
	}
}
