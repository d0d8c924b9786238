namespace galnerix.Fingerprint
{
	/// <summary>
	/// Certifications of FBI Appendix F, which is advisory specification of
	/// for Image Scanning Requirements for Type-14 Image Data Record.
	/// </summary>
	public enum FingerScannerCertification
	{
		/// <summary>No Certification</summary>
		NoCertification = 0,
		/// <summary>Image Quality Specification</summary>
		IQS = 8
	}
}
