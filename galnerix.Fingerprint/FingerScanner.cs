using System;
using System.Runtime.InteropServices;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// High level object used to access finger scanners
	/// </summary>
	public class FingerScanner
	{
		/// <summary>
		/// Native scanner handle supplied by the creator; this class has no dispose path, so it
		/// never releases it.
		/// </summary>
		private IntPtr _handle;
		/// <summary>
		/// Set once ScannerInfo has been read; from then on the cached _captureDevice is returned
		/// without another native call.
		/// </summary>
		private bool _captureDeviceDefined;
		private FingerScannerInfo _captureDevice;

		#region Scanner DLL imports

		/// <summary>
		/// Each import returns 0 on success; every wrapper below turns any other code into a
		/// FingerException.
		/// </summary>
		[DllImport("id3Finger", EntryPoint="id3FingerScanner_IsEnabled")]
		private static extern int id3FingerScanner_IsEnabled(IntPtr hScanner, out int enabled);

		[DllImport("id3Finger", EntryPoint="id3FingerScanner_SetEnabled")]
		private static extern int id3FingerScanner_SetEnabled(IntPtr hScanner, int enabled);

		[DllImport("id3Finger", EntryPoint="id3FingerScanner_GetScannerInfo")]
		private static extern int id3FingerScanner_GetScannerInfo(IntPtr hScanner, out _ScannerInfoStruct scannerInfo);

		[DllImport("id3Finger", EntryPoint="id3FingerScanner_IsCapturing")]
		private static extern int id3FingerScanner_IsCapturing(IntPtr hScanner, out int isCapturing);

		[DllImport("id3Finger", EntryPoint="id3FingerScanner_GetCaptureStatus")]
		private static extern int id3FingerScanner_GetCaptureStatus(IntPtr hScanner, out int captureStatus);
		
		[DllImport("id3Finger", EntryPoint="id3FingerScanner_StartCapture")]
		private static extern int id3FingerScanner_StartCapture(IntPtr hScanner);

		[DllImport("id3Finger", EntryPoint="id3FingerScanner_StopCapture")]
		private static extern int id3FingerScanner_StopCapture(IntPtr hScanner);

		#endregion

		/// <summary>
		/// Gets the unmanaged scanner handle
		/// </summary>
		public IntPtr Handle
		{
			get { return _handle; }
		}

		/// <summary>
		/// Gets the name of this scanner
		/// </summary>
		public string Name
		{
			// Goes through ScannerInfo, so the first read makes a native call and can throw
			// FingerException; ToString inherits this.
			get { return ScannerInfo.Name; }
		}

		/// <summary>
		/// Gets or sets a value determining if this scanner is enabled
		/// </summary>
		public bool Enabled
		{
			get
			{
				int rc, blnEnabled;
				rc = id3FingerScanner_IsEnabled(_handle, out blnEnabled);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				// Any nonzero value from the native side reads as true.
				return Convert.ToBoolean(blnEnabled);
			}
			set
			{
				int rc = id3FingerScanner_SetEnabled(_handle, Convert.ToInt32(value));
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets information about this scanner
		/// </summary>
		public FingerScannerInfo ScannerInfo
		{
			get
			{
				if (!_captureDeviceDefined)
				{
					_ScannerInfoStruct scannerInfo;
				
					// Read once; the result is kept for the life of this object.
					int rc = id3FingerScanner_GetScannerInfo(_handle, out scannerInfo);
					if (rc != 0)
					{
						throw new FingerException(rc);
					}

					_captureDevice = FingerScannerInfo.FromScannerInfoStruct(scannerInfo);
					_captureDeviceDefined = true;
				}

				return _captureDevice;
			}
		}

		/// <summary>
		/// Gets a value determining if this scanner is currently capturing a fingerprint
		/// </summary>
		public bool IsCapturing
		{
			get 
			{
				int rc, blnIsCapturing;
				rc = id3FingerScanner_IsCapturing(_handle, out blnIsCapturing);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
				return Convert.ToBoolean(blnIsCapturing);
			}
		}

		/// <summary>
		/// Gets the current capture status
		/// </summary>
		public FingerCaptureStatus CaptureStatus
		{
			get
			{
				int rc, captureStatus;

				rc = id3FingerScanner_GetCaptureStatus(_handle, out captureStatus);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				// The cast does not validate, so a status code missing from FingerCaptureStatus
				// passes through as a raw number.
				return (FingerCaptureStatus)captureStatus;
			}
		}

		/// <summary>
		/// Constructor for a FingerScanner object
		/// </summary>
		/// <param name="handle">Handle to native scanner object</param>
		internal FingerScanner(IntPtr handle)
		{
			_handle = handle;
		}

		/// <summary>
		/// Starts capturing a fingerprint
		/// </summary>
		public void StartCapture()
		{
			int rc = id3FingerScanner_StartCapture(_handle);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}

		/// <summary>
		/// Stops capturing a fingerprint
		/// </summary>
		public void StopCapture()
		{
			int rc = id3FingerScanner_StopCapture(_handle);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}

		/// <summary>
		/// Returns the scanner descriptive name
		/// </summary>
		/// <returns>String containing the scanner's descriptive name</returns>
		public override string ToString()
		{
			return Name;
		}
	}
}
