using System;
using System.Runtime.InteropServices;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// High level object used to extract features from a fingerprint image
	/// to create a fingerprint template
	/// </summary>
	public class FingerExtract : IDisposable
	{
		private bool _disposed = false;

		#region Extractor DLL imports

		[DllImport("id3Finger", EntryPoint="id3FingerExtract_Initialize")]
		static extern int id3FingerExtract_Initialize(ref IntPtr phExtract);

		[DllImport("id3Finger", EntryPoint="id3FingerExtract_Dispose")]
		static extern int id3FingerExtract_Dispose(IntPtr hExtract);

		[DllImport("id3Finger", EntryPoint="id3FingerExtract_CreateTemplate")]
		static extern int id3FingerExtract_CreateTemplate(IntPtr hExtract, IntPtr hImage, out IntPtr phTemplate);

		[DllImport("id3Finger", EntryPoint="id3FingerExtract_ComputeNFIQ")]
		static extern int id3FingerExtract_ComputeNFIQ(IntPtr hImage, out int quality);

		[DllImport("id3Finger", EntryPoint="id3FingerExtract_GetImageQuality")]
		static extern int id3FingerExtract_GetImageQuality(IntPtr hImage, out int quality);

		#endregion
	
		private IntPtr _handle = IntPtr.Zero;

		/// <summary>
		/// Public constructor for a FingerExtract object
		/// </summary>
		public FingerExtract()
		{
			// On failure the constructor throws and no usable extractor is returned.
			int rc = id3FingerExtract_Initialize(ref _handle);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}
		
		/// <summary>
		/// Releases all resources associated with this object
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Method used to release all unmanaged resources
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// Runs on both the Dispose and finalizer paths; only the native handle is
				// released, so the disposing flag is not consulted.
				id3FingerExtract_Dispose(_handle);
				_handle = IntPtr.Zero;
				_disposed = true;
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~FingerExtract() 
		{
			Dispose(false);
		}
	
		/// <summary>
		/// Creates a new fingerprint template from a finger image. This process 
		/// can also be done by the FingerImage object with its CreateTemplate method
		/// </summary>
		/// <param name="fingerImage"></param>
		/// <returns></returns>
		public FingerTemplate CreateTemplate(FingerImage fingerImage)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			IntPtr hTemplate;

			// A null fingerImage throws NullReferenceException before the native call.
			int rc = id3FingerExtract_CreateTemplate(_handle, fingerImage.Handle, out hTemplate);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			// The new template owns its native handle.
			return new FingerTemplate(hTemplate, true);
		}

		/// <summary>
		/// Computes the NIST NFIQ score for a fingerprint image. This process can
		/// also be done by the FingerImage object
		/// </summary>
		/// <param name="fingerImage">Fingerprint image object</param>
		/// <returns>The image quality (NFIQ score)</returns>
		public static FingerImageQuality ComputeNFIQ(FingerImage fingerImage)
		{
			int result;

			// Static and needs no extractor handle; it does not check whether the image was
			// disposed, as FingerImage.ComputeNFIQ does.
			int rc = id3FingerExtract_ComputeNFIQ(fingerImage.Handle, out result);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			// The cast does not validate the returned score.
			return (FingerImageQuality)result;
		}
	}
}
