/*
 * Wraps a native fingerprint-license library. A constructor initializes the license either by
 * default or from a given path, and properties read its path, owner and remaining days. Every
 * native call that returns a nonzero code is turned into a FingerException. Dispose or the
 * finalizer releases the native license.
 */
using System;
using System.Runtime.InteropServices;

namespace galnerix.Fingerprint
{
	public class FingerLicense : IDisposable
	{
		public FingerLicense()
		{
			int rc = id3FingerLicense_Initialize();
			if (rc != 0)
				throw new FingerException(rc);
		}

		public FingerLicense(string licensePath)
		{
			int rc = id3FingerLicense_InitializeEx(licensePath);
			if (rc != 0)
				throw new FingerException(rc);
		}

		public string LicensePath
		{
			get
			{
				int rc;
				// The native call fills this fixed 256-char buffer, and the size passed must match
				// its length.
				char[] licensePath = new char[256];
				rc = id3FingerLicense_GetFullPath( licensePath, 256 );
				if (rc != 0)
					throw new FingerException( rc );
				// Trim removes '\0' padding from both ends, so a five-character path in the buffer
				// comes back as five characters.
				return new string( licensePath ).Trim( new char[] {'\0'} );
			}
		}
		public string LicenseOwner
		{
			get
			{
				int rc;
				char[] licenseOwner = new char[256];
				rc = id3FingerLicense_GetLicenseOwner( licenseOwner, 256 );
				if (rc != 0)
					throw new FingerException( rc );
				return new string( licenseOwner ).Trim( new char[] {'\0'} );
			}
		}
		public int RemainingDays
		{
			get
			{
				int rc;
				int remainingDays;
				rc = id3FingerLicense_GetRemainingDays( out remainingDays );
				if (rc != 0)
					throw new FingerException( rc );
				return remainingDays;
			}
		}

		private bool _disposed = false;

		public void Dispose()
		{
			Dispose( true );
			// Skips the finalizer, since the native release has already run.
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// The disposing flag is not read, so both callers take the same path. The _disposed flag
		/// makes any later call do nothing.
		/// </summary>
		protected virtual void Dispose( bool disposing )
		{
			if (!_disposed)
			{
				_disposed = true;
				id3FingerLicense_Dispose();
			}
		}

		~FingerLicense()
		{
			Dispose( false );
		}

		#region DLL Imports

		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_Initialize();
		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_InitializeEx(string licensePath);
		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_Dispose();
		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_GetFullPath( [Out] char[] licensePath, uint size);
		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_GetLicenseOwner([Out] char[] licenseOwner, uint size);
		[DllImport("id3Finger.dll")]
		static extern int id3FingerLicense_GetRemainingDays(out int remainingDays);

		#endregion
	}
}
