namespace galnerix.Fingerprint
{
	/// <summary>
	/// A verification details structure.
	///
	/// Score, Similarity rate and Best view index.
	/// </summary>
	/// <remarks>
	/// This structure is constructed by FingerMatch instance.
	/// </remarks>
	public struct FingerMatchVerificationDetails
	{
		/// <summary>
		/// Score of a verification result.
		/// </summary>
		public int Score;
		/// <summary>
		/// Similarity rate of a verification result.
		/// </summary>
		public int SimilarityRate;
		/// <summary>
		/// Index of the gallery's template which has the best score.
		/// It being always 0 in the case of single view gallery.
		/// </summary>
		public int BestViewIndex;
	}
}
