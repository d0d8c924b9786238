namespace galnerix.Fingerprint
{
	/// <summary>
	/// Model number of fingerprint scannner.
	///
	/// For now, FingerScanner can detect all the scanner with this value.
	/// </summary>
	public enum FingerScannerModel
	{
		/// <summary>System</summary>
		Certis = 0,
		/// <summary>Secugen</summary>
		Secugen = 1,
		/// <summary>Upek</summary>
		Upek = 2,
		/// <summary>Futronic</summary>
		Futronic = 3,
		/// <summary>Suprema</summary>
		Suprema = 4,
		/// <summary>Dakty, Michelbau</summary>
		Dakty = 5,
		/// <summary>Precise Biometrics</summary>
		PreciseBiometrics = 6,
		/// <summary>Biothentic</summary>
		Biothentic = 7,
		/// <summary>CrossMatch Verifier</summary>
		CrossMatchVerifier = 8,
		/// <summary>Digital Persona (BioMini etc)</summary>
		DigitalPersona = 9,
		/// <summary>MorphoSmart (MSO-100,1300 etc)</summary>
		MorphoSmart = 10
	}
}
