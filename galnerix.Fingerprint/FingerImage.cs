using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// High level fingerprint image object
	/// </summary>
	public class FingerImage : IDisposable, ICloneable
	{
		/// <summary>
		/// Managed cache of the image's scanner details; _captureDeviceDefined records whether it
		/// was filled from the native image or set.
		/// </summary>
		private bool _disposed = false;
		private FingerScannerInfo _captureDevice;
		private bool _captureDeviceDefined;
		
		#region Image DLL imports

		/// <summary>
		/// Every import returns 0 on success; callers turn any other code into a FingerException,
		/// except the size query in ToBuffer.
		/// </summary>
		[DllImport("id3Finger", EntryPoint="id3FingerImage_Initialize")]
		static extern int id3FingerImage_Initialize(out IntPtr phImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_Dispose")]
		static extern int id3FingerImage_Dispose(IntPtr hImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_Clone")]
		static extern int id3FingerImage_Clone(IntPtr hImage, out IntPtr phClonedImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_FromFile")]
		static extern int id3FingerImage_FromFile(string filename, int format, out IntPtr phImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_FromBuffer")]
		static extern int id3FingerImage_FromBuffer([In] byte[] data, UInt32 dataSize, int format,
			out IntPtr phImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_FromRawBuffer")]
		static extern int id3FingerImage_FromRawBuffer([In] byte[] data, int width, int height, 
			out IntPtr phImage);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_Save")]
		static extern int id3FingerImage_Save(IntPtr hImage, int format, string filename);

		/// <summary>
		/// Called first with a null array to learn the required size, then again with an array of
		/// that size.
		/// </summary>
		[DllImport("id3Finger", EntryPoint="id3FingerImage_ToBuffer")]
		static extern int id3FingerImage_ToBuffer(IntPtr hImage, int format, [Out] byte[] data, 
			ref UInt32 dataSize);

		/// <summary>
		/// Yields a pointer to pixel data held by the native image; this class never frees it, and
		/// readers copy from it straight away.
		/// </summary>
		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetPixels")]
		static extern int id3FingerImage_GetPixels(IntPtr hImage, out IntPtr pixels);		

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetImpressionType")]
		static extern int id3FingerImage_GetImpressionType(IntPtr hImage, out int impressionType);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetImageWidth")]
		static extern int id3FingerImage_GetImageWidth(IntPtr hImage, out int width);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetImageHeight")]
		static extern int id3FingerImage_GetImageHeight(IntPtr hImage, out int height);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetHorizontalResolution")]
		static extern int id3FingerImage_GetHorizontalResolution(IntPtr hImage, out int hRes);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetVerticalResolution")]
		static extern int id3FingerImage_GetVerticalResolution(IntPtr hImage, out int vRes);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetFingerPosition")]
		static extern int id3FingerImage_GetFingerPosition(IntPtr hImage, out int position);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetQuality")]
		static extern int id3FingerImage_GetQuality(IntPtr hImage, out int quality);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetScannerInfo")]
		static extern int id3FingerImage_GetScannerInfo(IntPtr hImage, out _ScannerInfoStruct scanner);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetScannerInfo")]
		static extern int id3FingerImage_SetScannerInfo(IntPtr hImage, [In] ref _ScannerInfoStruct scanner);
		
		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetFingerPosition")]
		static extern int id3FingerImage_SetFingerPosition(IntPtr hImage, int position);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetImpressionType")]
		static extern int id3FingerImage_SetImpressionType(IntPtr hImage, int impressionType);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetHorizontalResolution")]
		static extern int id3FingerImage_SetHorizontalResolution(IntPtr hImage, int hRes);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetVerticalResolution")]
		static extern int id3FingerImage_SetVerticalResolution(IntPtr hImage, int vRes);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetQuality")]
		static extern int id3FingerImage_SetQuality(IntPtr hImage, int quality);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetCompressionAlgorithm")]
		static extern int id3FingerImage_GetCompressionAlgorithm(IntPtr hImage, out int compressionAlgorithm);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetCompressionAlgorithm")]
		static extern int id3FingerImage_SetCompressionAlgorithm(IntPtr hImage, int compressionAlgorithm);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetCompressionLevel")]
		static extern int id3FingerImage_GetCompressionLevel(IntPtr hImage, out float compressionLevel);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetCompressionLevel")]
		static extern int id3FingerImage_SetCompressionLevel(IntPtr hImage, float compressionLevel);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_GetCbeffProductID")]
		static extern int id3FingerImage_GetCbeffProductID(IntPtr hImage, out UInt32 productID);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_SetCbeffProductID")]
		static extern int id3FingerImage_SetCbeffProductID(IntPtr hImage, UInt32 productID);

		[DllImport("id3Finger", EntryPoint="id3FingerImage_CreateTemplate")]
		static extern int id3FingerImage_CreateTemplate(IntPtr hImage, out IntPtr phTemplate);

		#endregion

		/// <summary>
		/// Gets the unmanaged image handle
		/// </summary>
		public IntPtr Handle
		{
			// After an owning wrapper is disposed this returns IntPtr.Zero.
			get { return _handle; }
		}

		/// <summary>
		/// Gets of sets the CBEFF product identifier
		/// </summary>
		public UInt32 CbeffProductID
		{
			get
			{
				// Each accessor checks _disposed first, so a released handle is never handed to
				// the native library.
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				UInt32 uiID;

				int rc = id3FingerImage_GetCbeffProductID(_handle, out uiID);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return uiID;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetCbeffProductID(_handle, value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets the compression algorithm used to compress the finger image
		/// </summary>
		public FingerImageCompressionAlgorithm CompressionAlgorithm
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int compressionAlgorithm;

				int rc = id3FingerImage_GetCompressionAlgorithm(_handle, out compressionAlgorithm);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return (FingerImageCompressionAlgorithm)compressionAlgorithm;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				// The enum is narrowed to a byte before the call, so only its low eight bits reach
				// the native side.
				int rc = id3FingerImage_SetCompressionAlgorithm(_handle, (byte)value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets the image's compression level
		/// </summary>
		public float CompressionLevel
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				float compressionLevel;
				
				int rc = id3FingerImage_GetCompressionLevel(_handle, out compressionLevel);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return compressionLevel;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetCompressionLevel(_handle, value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets the impression type of the finger image
		/// </summary>
		public FingerImpressionType ImpressionType
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int impressionType = 0;

				int rc = id3FingerImage_GetImpressionType(_handle, out impressionType);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return (FingerImpressionType)impressionType;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetImpressionType(_handle, (byte)value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets an IntPtr to a Win32 bitmap object containing the image pixel data
		/// </summary>
		/// <returns>An IntPtr to a Win32 bitmap</returns>
		private IntPtr getPixels()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			IntPtr pixels;
			
			int rc = id3FingerImage_GetPixels(_handle, out pixels);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			return pixels;
		}

		/// <summary>
		/// Gets a byte array containing the pixels of the image
		/// </summary>
		public byte[] Pixels
		{
			get
			{
				// getPixels performs the disposed check for this property.
				IntPtr pixels = this.getPixels();
                
				// One byte per pixel with no row padding, e.g. 256 x 360 gives 92160 bytes; Width
				// and Height each make their own native call.
				byte[] pixelData = new byte[Width * Height];

				// Copying out gives the caller an array that stays valid after the image is
				// disposed.
				Marshal.Copy(pixels, pixelData, 0, pixelData.Length);

				return pixelData;
			}
		}

		/// <summary>
		/// Gets or sets a value identifying the position on the hand that a fingerprint
		/// was taken from
		/// </summary>
		public FingerPosition Position
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int fingerPosition = 0;

				int rc = id3FingerImage_GetFingerPosition(_handle, out fingerPosition);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				// The cast is unchecked; unknown position codes come back as raw numbers.
				return (FingerPosition)fingerPosition;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetFingerPosition(_handle, (byte)value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets the width of the finger image in pixels
		/// </summary>
		public int Width
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}		
				
				int width = 0;
			
				int rc = id3FingerImage_GetImageWidth(_handle, out width);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return width;
			}
		}

		/// <summary>
		/// Gets the height of the finger image in pixels
		/// </summary>
		public int Height
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}		
				
				int height = 0;
			
				int rc = id3FingerImage_GetImageHeight(_handle, out height);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return height;
			}
		}

		/// <summary>
		/// Gets or sets the finger image's horizontal resolution
		/// </summary>
		public int HorizontalResolution
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int hRes = 0;

				int rc = id3FingerImage_GetHorizontalResolution(_handle, out hRes);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return hRes;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetHorizontalResolution(_handle, value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets the finger image's vertical resolution
		/// </summary>
		public int VerticalResolution
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int vRes = 0;
				
				int rc = id3FingerImage_GetVerticalResolution(_handle, out vRes);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return vRes;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetVerticalResolution(_handle, value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets the quality of the finger image
		/// </summary>
		public FingerImageQuality Quality
		{
			get
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int quality = 0;

				int rc = id3FingerImage_GetQuality(_handle, out quality);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				return (FingerImageQuality)quality;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				int rc = id3FingerImage_SetQuality(_handle, (byte)value);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value providing information on the scanner the image was
		/// captured with
		/// </summary>
		public FingerScannerInfo ScannerInfo
		{
			get 
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				// Filled from the native image once, then cached; edits to the returned object are
				// what UpdateScannerInfo later sends.
				if (!_captureDeviceDefined)
				{
					_ScannerInfoStruct scanner;

					int rc = id3FingerImage_GetScannerInfo(_handle, out scanner);
					if (rc != 0)
					{
						throw new FingerException(rc);
					}

					_captureDevice = FingerScannerInfo.FromScannerInfoStruct(scanner);
					_captureDeviceDefined = true;
				}

				return _captureDevice;
			}
			set
			{
				if (_disposed)
				{
					throw new ObjectDisposedException(this.GetType().ToString());
				}

				// A null value throws NullReferenceException; only TypeID and CertificationCode
				// are sent.
				_ScannerInfoStruct scanner = value.ToScannerInfoStruct();

				int rc = id3FingerImage_SetScannerInfo(_handle, ref scanner);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}

				// Stored as the cached object; UpdateScannerInfo sends from whatever object is
				// cached at the time.
				_captureDevice = value;
				_captureDeviceDefined = true;
			}
		}		

		private IntPtr _handle = IntPtr.Zero;
		/// <summary>
		/// False when the handle is borrowed: Dispose then leaves it alone and this wrapper stays
		/// usable.
		/// </summary>
		private bool _disposable = true;

		/// <summary>
		/// Creates a new instance of a FingerImage object
		/// </summary>
		public FingerImage()
		{
			// Starts with an empty info object so _captureDevice is never null.
			_captureDevice = new FingerScannerInfo();
			_captureDeviceDefined = false;
			
			int rc = id3FingerImage_Initialize(out _handle);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}

		/// <summary>
		/// Creates a new instance of a FingerImage for an unmanaged image handle
		/// </summary>
		/// <param name="handle">Unmanaged image handle</param>
		/// <param name="disposable">
		/// True to indicate that this FingerImage object owns the unmanaged
		/// resources and should release them when disposed
		/// </param>
		internal FingerImage(IntPtr handle, bool disposable)
		{
			_captureDevice = new FingerScannerInfo();
			_captureDeviceDefined = false;
			
			// The handle is taken as is; its validity is up to the caller.
			_handle = handle;
			_disposable = disposable;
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
			// Borrowed handles are never released; _disposed then stays false, so accessors keep
			// working after Dispose.
			if (!_disposed && _disposable)
			{
				// Reached from the finalizer as well; only the native handle is touched, so the
				// disposing flag is not needed.
				id3FingerImage_Dispose(_handle);
				_handle = IntPtr.Zero;
				_disposed = true;
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~FingerImage() 
		{
			Dispose(false);
		}

		/// <summary>
		/// Updates the finger image structure's scanner info section with the current
		/// values
		/// </summary>
		internal void UpdateScannerInfo()
		{
			// No disposed check here; Clone, Save and ToBuffer make it before calling. Only TypeID
			// and CertificationCode reach the native image, and only once ScannerInfo was read or
			// set: until then the native image keeps the details it carries.
			if (!_captureDeviceDefined)
			{
				return;
			}
			_ScannerInfoStruct scannerInfo = _captureDevice.ToScannerInfoStruct();

			int rc = id3FingerImage_SetScannerInfo(_handle, ref scannerInfo);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}

		/// <summary>
		/// Creates a deep copy of a FingerImage object
		/// </summary>
		/// <returns>A FingerImage object containing a copy of the finger image</returns>
		public object Clone()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			IntPtr hClonedImage;

			// Push cached scanner details first so the copy carries them.
			UpdateScannerInfo();
			int rc = id3FingerImage_Clone(_handle, out hClonedImage);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			// The clone owns its handle and must be disposed separately.
			return new FingerImage(hClonedImage, true);
		}

		/// <summary>
		/// Loads an image from the specified file
		/// </summary>
		/// <param name="filename">File to load image from</param>
		/// <returns>A new instance of a FingerImage</returns>
		public static FingerImage FromFile(string filename)
		{
			IntPtr hImage;

			int rc = id3FingerImage_FromFile(filename, 0, out hImage);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			return new FingerImage(hImage, true);
		}

		/// <summary>
		/// Loads an image from the file using the specified file type
		/// </summary>
		/// <param name="filename">File to load the image from</param>
		/// <param name="format">Format the image is stored in</param>
		/// <returns>A new instance of a FingerImage</returns>
		public static FingerImage FromFile(string filename, FingerImageFormat format)
		{
			IntPtr hImage;

			int rc = id3FingerImage_FromFile(filename, (int)format, out hImage);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			return new FingerImage(hImage, true);
		}

		/// <summary>
		/// Loads a image from a 8bpp bitmap
		/// </summary>
		/// <param name="bitmap">Bitmap from the image should be loaded from</param>
		/// <returns>A new instance of a FingerImage</returns>
		public static FingerImage FromBitmap(Bitmap bitmap)
		{
			GreyscaleImage greyImage;

			// Only the greyscale pixels and size are carried over; no resolution or scanner
			// details are taken from the bitmap.
			greyImage = new GreyscaleImage(bitmap);

			FingerImage image = FingerImage.FromRawBuffer(greyImage.Pixels, greyImage.Width, greyImage.Height);
			
			return image;
		}

		/// <summary>
		/// Loads an image from a byte array containing formatted image data
		/// </summary>
		/// <param name="data">byte array holding image data</param>
		/// <param name="format">format the image is stored in</param>
		/// <returns>A new instance of a FingerImage</returns>
		public static FingerImage FromBuffer(byte[] data, FingerImageFormat format)
		{
			IntPtr hImage;

			// A null array throws NullReferenceException on data.Length before any native call.
			int rc = id3FingerImage_FromBuffer(data, (UInt32)data.Length, (int)format, out hImage);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			return new FingerImage(hImage, true);
		}

		/// <summary>
		/// Loads an image from a byte array containing unformatted pixel data
		/// </summary>
		/// <param name="data">byte array holding the unformatted pixel data</param>
		/// <param name="width">width of the image in pixels</param>
		/// <param name="height">height of the image in pixels</param>
		/// <returns>A new instance of a FingerImage</returns>
		public static FingerImage FromRawBuffer(byte[] data, int width, int height)
		{
			IntPtr hImage;

			// No length is passed, so data must hold at least width * height bytes, e.g. 300 x 400
			// needs 120000.
			int rc = id3FingerImage_FromRawBuffer(data, width, height, out hImage);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			return new FingerImage(hImage, true);
		}

		/// <summary>
		/// Computes the NIST NFIQ score for the current finger image
		/// </summary>
		/// <returns>The image quality (NFIQ score)</returns>
		public FingerImageQuality ComputeNFIQ()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			// Delegates to the static FingerExtract.ComputeNFIQ, which does not check disposal
			// itself.
			return FingerExtract.ComputeNFIQ(this);
		}

		/// <summary>
		/// Gets the contrast of the image as the variance of its pixel values
		/// </summary>
		/// <returns></returns>
		internal double GetContrast()
		{
			return GreyscaleImage.GetVariance(this.Pixels, this.Pixels.Length);
		}

		/// <summary>
		/// Creates a new fingerprint template from the finger image
		/// </summary>
		/// <returns>A new fingerprint template</returns>
		public FingerTemplate CreateTemplate()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			IntPtr hTemplate;

			int rc = id3FingerImage_CreateTemplate(_handle, out hTemplate);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}

			// The template owns its native handle.
			return new FingerTemplate(hTemplate, true);
		}

		/// <summary>
		/// Saves the finger image to a file in the specified format
		/// </summary>
		/// <param name="format">Format to save the image as</param>
		/// <param name="filename">File to save image to</param>
		public void Save(FingerImageFormat format, string filename)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}
		
			// Push cached scanner details so the saved file carries them.
			UpdateScannerInfo();
			int rc = id3FingerImage_Save(_handle, (int)format, filename);
			if (rc != 0)
			{
				throw new FingerException(rc);
			}
		}

		/// <summary>
		/// Converts the image into a byte array using the specified format
		/// </summary>
		/// <param name="format">Format to store image data</param>
		/// <returns>A byte array containing the formatted image data</returns>
		public byte[] ToBuffer(FingerImageFormat format)
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(this.GetType().ToString());
			}

			byte[] data = null;
			UInt32 uiDataSize = 0;

			/* first call is used to determine how large data buffer
			   has be created to receive image data and can't return
			   an acutal return code */
			UpdateScannerInfo();
			// A null buffer with size 0 asks only for the required size, which comes back in
			// uiDataSize.
			int rc = id3FingerImage_ToBuffer(_handle, (int)format, data, ref uiDataSize);
			// InsufficientBuffer is the expected reply to the size query; any other code, 0 included,
			// is thrown.
			if (rc == (int)FingerError.InsufficientBuffer)
			{
				data = new byte[uiDataSize];
				// The second call fills the buffer; uiDataSize is passed back in as its capacity.
				rc = id3FingerImage_ToBuffer(_handle, (int)format, data, ref uiDataSize);
				if (rc != 0)
				{
					throw new FingerException(rc);
				}
			}
			else
			{
				throw new FingerException(rc);
			}

			return data;
		}

		/// <summary>
		/// Loads the image into a 8bpp Windows Bitmap structure that can be
		/// displayed using standard Windows drawing methods
		/// </summary>
		/// <returns>8bpp Windows Bitmap structure containing image</returns>
		public Bitmap ToBitmap()
		{
			// getPixels also performs the disposed check for this method.
			IntPtr pixels = this.getPixels();
			int width = Width;
			int height = Height;
		
			// An indexed bitmap needs its palette set before its bytes read as grey levels; that
			// happens after the copy.
			Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format8bppIndexed);
		
			Rectangle bmpRectangle = new Rectangle(0, 0, width, height);
		
			BitmapData bmpData = bitmap.LockBits(bmpRectangle, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
		
			unsafe
			{
				// The raw pointer copy needs the assembly compiled with unsafe code enabled.
				byte *pDest = (byte *)bmpData.Scan0.ToPointer();
				byte *pSrc = (byte *)pixels.ToPointer();

				int nOffset = 0;
				// Bitmap rows are padded to a multiple of 4 bytes, source rows are not; e.g. width
				// 357 gives stride 360 and 3 bytes skipped per row.
				int width_diff = bmpData.Stride - width;

				for(int y = 0; y < height; y++)
				{
					for(int x = 0; x < width; x++)
					{
						*pDest++ = pSrc[nOffset++];
					}

					pDest += width_diff;
				}					
			}
			
			// Unlock before touching the palette; the bitmap data pointer is invalid after this.
			bitmap.UnlockBits(bmpData);
			
			SetGrayscalePalette(bitmap);

			return bitmap;
		}

		/// <summary>
		/// Adjusts 8bpp bitmap palette to be gray scale
		/// </summary>
		/// <param name="bmp">8bpp Windows Bitmap to adjust</param>
		private static void SetGrayscalePalette(Bitmap bmp)
		{
			if (bmp.PixelFormat != PixelFormat.Format8bppIndexed)
			{
				// Only 8bpp indexed bitmaps have the 256-entry palette the loop fills.
				throw new ArgumentException();
			}

			// Palette returns a copy, so the edited palette must be assigned back below to take
			// effect.
			ColorPalette grayScalePalette = bmp.Palette;

			// 256 entries, one per 8-bit index, mapping index i to grey level i.
			for(int i = 0; i < 256; i++)
			{
				grayScalePalette.Entries[i] = Color.FromArgb(i, i, i);
			}
			
			bmp.Palette = grayScalePalette;
		}
	}
}
