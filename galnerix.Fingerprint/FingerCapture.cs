using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace galnerix.Fingerprint {
    /// <summary>
    /// Wraps one native capture object held in _handle. The object must be disposed to release it,
    /// and every member except Handle throws ObjectDisposedException once that has happened.
    /// </summary>
    public class FingerCapture : IDisposable {
        #region Private member variables
        private List<FingerScanner> _scanners;
        private FingerScannerList _roScanners;
        private IntPtr _handle;
        private bool _disposed = false;
        /// <summary>
        /// These fields keep the delegates passed to the native library alive. A marshaled
        /// delegate's function pointer stops being valid once the delegate is collected, so storing
        /// only locals would leave the native side calling freed thunks.
        /// </summary>
        private InternalCaptureEventHandler _iCaptureStatusChanged;
        private InternalScannerEventHandler _iScannerAdded;
        private InternalScannerEventHandler _iScannerRemoved;
        #endregion

        #region Delegates
        /// <summary>
        /// Must match the native callback layout. The context argument is always IntPtr.Zero here
        /// because SetCallbacks registers every callback with a zero context.
        /// </summary>
        private delegate void InternalCaptureEventHandler(IntPtr context, IntPtr sender, int status, IntPtr image);
        private delegate void InternalScannerEventHandler(IntPtr context, IntPtr sender, IntPtr scannerHandle);
        #endregion

        #region Native imports
        /// <summary>
        /// Initializes the specified capture object.
        /// </summary>
        /// <param name="phCapture">
        /// Pointer to pointer of the capture object structure that should be initialized and returned.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_Initialize(out IntPtr phCapture);

        /// <summary>
        /// Initializes the specified capture object.
        /// </summary>
        /// <param name="scannerModel">
        /// Value indicating the scanner model for which to create the capture object.
        /// </param>
        /// <param name="phCapture">
        /// Pointer to pointer of the capture object structure that should be initialized and returned.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_InitializeEx(Int32 scannerModel, out IntPtr phCapture);

        /// <summary>
        /// Initializes the specified capture object (Worker thread).
        /// </summary>
        /// <param name="phCapture">
        /// Pointer to pointer of the capture object structure that should be initialized and returned.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_BeginInitialize(out IntPtr phCapture);

        /// <summary>
        /// Disposes the specified capture object.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of capture object that should be disposed.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_Dispose(IntPtr hCapture);

        /// <summary>
        /// Sets the callback for the StatusChanged event.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="callback">
        /// Pointer to user callback method that will be called when the capture status changes.
        /// </param>
        /// <param name="context">
        /// User specific context that will be passed to the callback on invocation.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_SetStatusChangedEvent(IntPtr hCapture, InternalCaptureEventHandler callback, IntPtr context);

        /// <summary>
        /// Sets the callback for the ScannerAdded event.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="callback">
        /// Pointer to user callback method that will be called when a scanner is attached the system.
        /// </param>
        /// <param name="context">
        /// User specific context that will be passed to the callback on invocation.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_SetScannerAddedEvent(IntPtr hCapture, InternalScannerEventHandler callback, IntPtr context);

        /// <summary>
        /// Sets the callback for the ScannerRemoved event.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="callback">
        /// Pointer to user callback method that will be called when a scanner is removed from the system.
        /// </param>
        /// <param name="context">
        /// User specific context that will be passed to the callback on invocation.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_SetScannerRemovedEvent(IntPtr hCapture, InternalScannerEventHandler callback, IntPtr context);

        /// <summary>
        /// Starts the capture process.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_Start(IntPtr hCapture);

        /// <summary>
        /// Stops the capture process.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_Stop(IntPtr hCapture);

        /// <summary>
        /// Captures a fingerprint image with the default scanner (Global "fire" mode).
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="phImage">
        /// Pointer to capture image object that should be initialized and returned.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_CaptureImage(IntPtr hCapture, out IntPtr phImage);
        
        /// <summary>
        /// Gets the number of scanner objects available for capture.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="deviceCount">
        /// Ouput variable which receives the scanner device count.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_GetDeviceCount(IntPtr hCapture, out Int32 deviceCount);

        /// <summary>
        /// Gets a list of scanner objects available for capture.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="scanners">
        /// Pointer to array of scanner pointers object that should be returned.
        /// </param>
        /// <param name="deviceCount">
        /// Input output variable containing the number of devices in the array on member passing and receives the actual number of scanners in the array.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_GetScanners(IntPtr hCapture, [Out] IntPtr[] scanners, ref Int32 deviceCount);

        /// <summary>
        /// Checks if the underlying capture mechanism is currently capturing.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="isCapturing">
        /// Output variable which receives the capturing status.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_IsCapturing(IntPtr hCapture, out Int32 isCapturing);

        /// <summary>
        /// Gets the capture status.
        /// </summary>
        /// <param name="hCapture">
        /// Pointer of the capture object.
        /// </param>
        /// <param name="captureStatus">
        /// Output variable which receives the capture status.
        /// </param>
        /// <returns>
        /// SDK errorcode.
        /// </returns>
        [DllImport("id3Finger.dll")]
        private static extern int id3FingerCapture_GetStatus(IntPtr hCapture, out Int32 captureStatus);
        #endregion

        #region Internal Event Handlers
        /// Invokes our StatusChanged event listener.
        private void InternalStatusChanged(IntPtr context, IntPtr sender, Int32 status, IntPtr image) {
            if (this.StatusChanged != null) {
                // The native side may pass a zero image pointer, in which case handlers receive a
                // null image and must allow for it.
                FingerImage fingerImage = (image != IntPtr.Zero) ? new FingerImage(image, false) : null;
                // The int is cast to the enum without a range check, so a status the enum does not
                // define arrives as its raw number.
                FingerCaptureEventArgs args = new FingerCaptureEventArgs((FingerCaptureStatus)status, fingerImage);
                // Handlers get this wrapper as sender, not the native sender pointer. The native
                // sender and context arguments are ignored.
                this.StatusChanged(this, args);
            }
        }

        /// Handles when a new scanner is attached.
        private void InternalScannerAdded(IntPtr context, IntPtr sender, IntPtr scannerHandle) {
            if (this.ScannerAdded != null) {
                // Reading Scanners re-queries the native list and rebuilds _scanners, so a scanner
                // attached just now can be found. If its handle is not in the refreshed list, no
                // event is raised.
                foreach (FingerScanner scanner in this.Scanners) {
                    if (scanner.Handle == scannerHandle) {
                        FingerScannerEventArgs args = new FingerScannerEventArgs(scanner);
                        this.ScannerAdded(this, args);
                        break;
                    }
                }
            }
        }

        /// Handles when a scanner is detached scanner is removed.
        private void InternalScannerRemoved(IntPtr context, IntPtr sender, IntPtr scannerHandle) {
            if (this.ScannerRemoved != null) {
                // This searches _scanners as last filled by Scanners, without re-querying. A
                // removed scanner is reported only if it was in the list at that last read;
                // otherwise no event is raised.
                foreach (FingerScanner scanner in _scanners) {
                    if (scanner.Handle == scannerHandle) {
                        FingerScannerEventArgs args = new FingerScannerEventArgs(scanner);
                        this.ScannerRemoved(this, args);
                        break;
                    }
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Event fired when the cpature status changes.
        /// </summary>
        public event FingerCaptureEventHandler StatusChanged;

        /// <summary>
        /// Event fired when a new scanner is attached to the system.
        /// </summary>
        public event FingerScannerEventHandler ScannerAdded;

        /// <summary>
        /// Event fired when a scanner is removed from the system.
        /// </summary>
        public event FingerScannerEventHandler ScannerRemoved;
        #endregion

        #region Properties
        /// <summary>
        /// Gets the handle of the underlying native object.
        /// </summary>
        public IntPtr Handle {
            // There is no disposed check, so this still returns the old pointer after disposal.
            get {
                return _handle;
            }
        }

        /// <summary>
        /// Gets the number of scanners available for use by the object.
        /// </summary>
        public Int32 DeviceCount {
            get {
                if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

                Int32 ret, deviceCount;
                ret = id3FingerCapture_GetDeviceCount(_handle, out deviceCount);

                if (ret != 0) throw new FingerException(ret);

                return deviceCount;
            }
        }

        /// <summary>
        /// Gets a list of scanners available for use by the object.
        /// </summary>
        public FingerScannerList Scanners {
            get {
                if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

                // The capacity is passed in as arraySize, and the native call writes back the
                // number of entries it actually filled.
                Int32 arraySize = 32;
                IntPtr[] scanners = new IntPtr[arraySize];

                // The list is cleared before the call. If the call fails, the exception leaves
                // _scanners empty rather than holding the previous set.
                _scanners.Clear();

                int ret = id3FingerCapture_GetScanners(_handle, scanners, ref arraySize);

                if (ret == 0) {
                    // The loop is bounded by the count returned from the call, not by the array
                    // length, so unused slots are never wrapped.
                    for (int i = 0; i < arraySize; i++) {
                        _scanners.Add(new FingerScanner(scanners[i]));
                    }
                } else {
                    throw new FingerException(ret);
                }

                // This returns the same _roScanners object on every read, built over _scanners in
                // the constructor, while each read refills _scanners with new FingerScanner
                // instances.
                return _roScanners;
            }
        }

        /// <summary>
        /// Gets the capturing status of the object.
        /// </summary>
        public bool IsCapturing {
            get {
                if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

                Int32 ret, isCapturing;
                ret = id3FingerCapture_IsCapturing(_handle, out isCapturing);

                if (ret != 0) throw new FingerException(ret);

                // Any nonzero value from the native call maps to true, and only 0 maps to false.
                return System.Convert.ToBoolean(isCapturing);
            }
        }

        /// <summary>
        /// Gets the capture status of the object.
        /// </summary>
        public FingerCaptureStatus Status {
            get {
                if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

                Int32 ret, captureStatus;
                ret = id3FingerCapture_GetStatus(_handle, out captureStatus);

                if (ret != 0) throw new FingerException(ret);

                return (FingerCaptureStatus)captureStatus;
            }
        }

        #endregion

        #region Private methods
        /// Sets up internal callbacks.
        private int SetCallbacks() {
            // The delegates are stored in fields before they are registered, so they outlive the
            // native registration for as long as this object lives.
            _iCaptureStatusChanged = new InternalCaptureEventHandler(this.InternalStatusChanged);
            _iScannerAdded = new InternalScannerEventHandler(this.InternalScannerAdded);
            _iScannerRemoved = new InternalScannerEventHandler(this.InternalScannerRemoved);

            // Registration is sequential: each later step runs only if the previous one returned
            // 0. The first nonzero code is returned, and the remaining callbacks are left unset.
            int ret = id3FingerCapture_SetStatusChangedEvent(_handle, _iCaptureStatusChanged, IntPtr.Zero);

            if (ret == 0) {
                ret = id3FingerCapture_SetScannerAddedEvent(_handle, this._iScannerAdded, IntPtr.Zero);
            }

            if (ret == 0) {
                ret = id3FingerCapture_SetScannerRemovedEvent(_handle, this._iScannerRemoved, IntPtr.Zero);
            }

            return ret;
        }
        #endregion
		
        #region Constructors/Destructors
        /// <summary>
        /// Instantiates a capture object.
        /// </summary>
        /// <exception cref="FingerException">
        /// Indicates that the capture object could not be instantiated.
        /// </exception>
        public FingerCapture() {
            // The list and its wrapper are created before native initialization, so Scanners
            // always has a backing list once the handle exists.
            _scanners = new List<FingerScanner>();
            _roScanners = new FingerScannerList(_scanners);

            // The handle is written straight into the field. The following steps use it only if
            // this call returns 0.
            int ret = id3FingerCapture_Initialize(out _handle);

            if (ret == 0) {
                //Set callbacks
                ret = SetCallbacks();
            }

            // One check covers both initialization and callback registration. Either failure
            // surfaces as a FingerException carrying that step's code.
            if (ret != 0) throw new FingerException(ret);
        }

        /// <summary>
        /// Initializes a capture object for a specific scanner model.
        /// </summary>
        /// <param name="scannerModel">
        /// Specifies the scanner model for which to create the capture object.
        /// </param>
        /// <exception cref="FingerException">
        /// Indicates that the capture object could not be instantiated.
        /// </exception>
        public FingerCapture(FingerScannerModel scannerModel) {
            _scanners = new List<FingerScanner>();
            _roScanners = new FingerScannerList(_scanners);

            // The model is passed to the native call as its underlying int value.
            int ret = id3FingerCapture_InitializeEx((int)scannerModel, out _handle);

            if (ret == 0) {
                //Set callbacks
                ret = SetCallbacks();
            }

            if (ret != 0) throw new FingerException(ret);
        }

        /// <summary>
        /// Instantiates a capture object (Optionally asynchronous).
        /// </summary>
        /// <param name="asynchronous">
        /// Specifies if the capture object should be initialized asynchronously.
        /// </param>
        /// <exception cref="FingerException">
        /// Indicates that the capture object could not be instantiated.
        /// </exception>
        public FingerCapture(bool asynchronous) {
            _scanners = new List<FingerScanner>();
            _roScanners = new FingerScannerList(_scanners);

            int ret;

            if (asynchronous) {
                // Per its declaration this initializes on a worker thread. The handle returned
                // here is used immediately to register callbacks.
                ret = id3FingerCapture_BeginInitialize(out _handle);
            } else {
                ret = id3FingerCapture_Initialize(out _handle);
            }

            if (ret == 0) {
                //Set callbacks
                ret = SetCallbacks();
            }

            if (ret != 0) throw new FingerException(ret);
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">
        /// Indicates that Dispose is being called on the object.
        /// </param>
        /// <exception cref="FingerException">
        /// Indicates an operation error occurred internally.
        /// </exception>
        protected virtual void Dispose(bool disposing) {
            if (!_disposed) {
                // The same path runs for Dispose and for the finalizer; the disposing flag does
                // not change what is released.
                int ret = id3FingerCapture_Dispose(_handle);

                // Setting the flag makes repeated Dispose calls, or a finalizer after Dispose,
                // skip the native release. It also makes the public members throw from now on.
                _disposed = true;
            }
        }

        /// <summary>
        /// Releases all resources used by the object.
        /// </summary>
        public void Dispose() {
            Dispose(true);

            // Once the native object is released, the finalizer is no longer needed, and
            // suppressing it avoids a second pass through Dispose(false).
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes the object (cleanup routine).
        /// </summary>
        ~FingerCapture() {
            // This releases the native object only when Dispose was never called.
            Dispose(false);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Starts the capture process.
        /// </summary>
        /// <exception cref="FingerException">
        /// Indicates that the capture operation could not be started.
        /// </exception>
        public void Start() {
            // Callbacks were registered at construction, so StatusChanged can fire once capture
            // starts.
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

            int ret = id3FingerCapture_Start(_handle);

            if (ret != 0) throw new FingerException(ret);
        }

        /// <summary>
        /// Stops the capture process.
        /// </summary>
        /// <exception cref="FingerException">
        /// Indicates that the capture operation could not be stopped.
        /// </exception>
        public void Stop() {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());

            int ret = id3FingerCapture_Stop(_handle);

            if (ret != 0) throw new FingerException(ret);
        }
        #endregion
    }
}
