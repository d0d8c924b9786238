namespace galnerix.Fingerprint
{
	/// <summary>
	/// Enumeration of Ridge ending and Ridge bifurcation of fingerprint image.
	/// </summary>
	public enum FingerMinutiaType : byte
	{
		/// <summary>
		/// Type of this minutia is unknown
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// The point fingerprint ridge ends
		/// </summary>
		RidgeEnding = 1,
		/// <summary>
		/// The point where the fingerprint divides into two.
		/// </summary>
		RidgeBifurcation = 2
	}
}
