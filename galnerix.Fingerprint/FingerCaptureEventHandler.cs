/*
 * Declares the callback shape for capture events and the numbered statuses a capture can report,
 * from stopped through swipe and placement guidance.
 */
namespace galnerix.Fingerprint
{
	public delegate void FingerCaptureEventHandler(object sender, FingerCaptureEventArgs e);

	/// <summary>
	/// Enumeration of the capture status.
	/// </summary>
	public enum FingerCaptureStatus
	{
		/// <summary>
		/// Stopped is zero, so a default-initialized status reads as Stopped.
		/// </summary>
		Stopped = 0,
		WaitingForFinger = 1,
		FingerPlaced = 2,
		FingerRemoved = 3,
		ImageCaptured = 4,
		LiveImageReady = 5,
		SwipeTooFast = 6,
		SwipeTooSlow = 7,
		SwipeTooSkewed = 8,
		SwipeBadSpeed = 9,
		ImageTooSmall = 10,
		ImagePoorQuality = 11,
		MoveFingerUp = 12,
		MoveFingerDown = 13,
		MoveFingerLeft = 14,
		MoveFingerRight = 15,
		PressFingerHarder = 16
	}
}
