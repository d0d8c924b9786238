namespace galnerix.Fingerprint
{
	/// <summary>
	/// By comparing the score to the acceptance score, fingerprint verification returns a decision make, either Match or NonMatch.
	/// </summary>
	public enum FingerMatchDecision
	{
		/// <summary>
		/// If the score is lower than the acceptance score.
		/// </summary>
		NonMatch = 0,
		/// <summary>
		/// If the score is equal or greater than the acceptance score.
		/// </summary>
		Match = 1
	}
}
