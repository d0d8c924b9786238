/*
 * Defines the callback shape for scanner events: a sender and FingerScannerEventArgs.
 */
namespace galnerix.Fingerprint
{
	public delegate void FingerScannerEventHandler(object sender, FingerScannerEventArgs e);
}
