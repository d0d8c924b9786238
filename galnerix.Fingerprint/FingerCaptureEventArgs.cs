namespace galnerix.Fingerprint {

using System;
	
/// <summary>
/// Event argumnent that is used in FingerScanner's OnFingerCaptured event.
/// </summary>
public class FingerCaptureEventArgs : EventArgs {
    /// <summary>
    /// The captured image passed in by the caller. These args hold a reference to it and do not
    /// copy it.
    /// </summary>
    private FingerImage _image;
    private FingerCaptureStatus _status;

    /// <summary>
    /// Returns the captured FingerImage.
    /// </summary>
    public FingerImage Image {
        get { return _image; }
    }
    /// <summary>
    /// Returns the FingerScanner's status when triggering the event.
    /// </summary>
    public FingerCaptureStatus Status {
        get { return _status; }
        // The internal setter lets this assembly update the status on an existing args instance.
        internal set { _status = value; }
    }
		
    /// <summary>
    /// Constructor method. This method is used by FingerScanner.
    /// </summary>
    /// <param name="status">The current FingerScanner's status.</param>
    /// <param name="image">FingerImage with the last image captured.</param>
    public FingerCaptureEventArgs(FingerCaptureStatus status, FingerImage image) {
        this._status = status;
        this._image = image;
    }
}
} // namespace Galnerix.Fingerprint
