using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// Collection of fingerprint scanners.
	/// </summary>
	public class FingerScannerList : ReadOnlyCollection<FingerScanner>
	{
		/// <summary>
		/// ReadOnlyCollection wraps the list without copying it, so later changes to that list show
		/// through.
		/// </summary>
		internal FingerScannerList(List<FingerScanner> list) : base(list) { }
	}
}
