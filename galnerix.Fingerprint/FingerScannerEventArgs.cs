namespace galnerix.Fingerprint {
	
using System;

/// <summary>
/// Event argumnent that is used in FingerScanner's OnCaptureStatusChanged events.
/// </summary>
public class FingerScannerEventArgs : EventArgs {
    /// <summary>
    /// A reference to the scanner that raised the event. These args do not own it.
    /// </summary>
    private FingerScanner _scanner;
		
    /// <summary>
    /// Returns the FingerScanner who triggered the event.
    /// </summary>
    public FingerScanner Scanner {
        get { return _scanner; }
    }

    /// <summary>
    /// Constructor method. This method is used by FingerScanner.
    /// </summary>
    /// <param name="scanner">FingerScanner object</param>
    public FingerScannerEventArgs(FingerScanner scanner) {
        // The scanner is stored as given. A null argument is accepted.
        this._scanner = scanner;
    }
}
} // namespace Galnerix.Fingerprint
