namespace galnerix.Fingerprint
{
	/// <summary>
	/// FMR is the propability by which to incorrectly to accept probe as a match with gallery.
	/// This enum value is a score for `FMR_xxx' level.
	/// To change acceptance score, pass this value to FingerMatch.AcceptanceScore.
	/// </summary>
	public enum FingerMatchAcceptanceLevel
	{
		/// <summary>
		/// FMR_100, 3100
		/// </summary>
		FMR_100 = 3100,
		/// <summary>
		/// FMR_1000, 4400
		/// </summary>
		FMR_1000 = 4400,
		/// <summary>
		/// FMR_10000, 5700
		/// </summary>
		FMR_10000 = 5700,
		/// <summary>
		/// FMR_100000, 7000
		/// </summary>
		FMR_100000 = 7000,
		/// <summary>
		/// FMR_1000000, 8300
		/// </summary>
		FMR_1000000 = 8300,
		/// <summary>
		/// FMR_10000000, 9600
		/// </summary>
		FMR_10000000 = 9600,
		/// <summary>
		/// low security. a.k.a FMR_100, 3100
		/// </summary>
		LowSecurity = 3100,
		/// <summary>
		/// muddle security. a.k.a FMR_1000, 4400
		/// </summary>
		MediumSecurity = 4400,
		/// <summary>
		/// high security. a.k.a FMR_10000, 5700
		/// </summary>
		HighSecurity = 5700,
		/// <summary>
		/// very high security. a.k.a FMR_100000, 7000
		/// </summary>
		VeryHighSecurity = 7000
	}
}
