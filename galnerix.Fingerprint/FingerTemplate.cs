using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Text;

namespace galnerix.Fingerprint {
   /// <summary>
   /// FingerTemplate class providing methods and properties to handle fingerprint templates.
   /// </summary>
   public class FingerTemplate : IDisposable, ICloneable {
      private bool _disposed;
      /// <summary>
      /// Cached scanner info. Once loaded or set, UpdateScannerInfo writes this back into the
      /// native template before Clone, Save and both exports.
      /// </summary>
      private FingerScannerInfo _captureDevice;
      /// <summary>
      /// True once _captureDevice has been loaded from, or written to, the native template. Until
      /// then the getter reads it from the template.
      /// </summary>
      private bool _captureDeviceDefined;
      private IntPtr _handle = IntPtr.Zero;
      /// <summary>
      /// When false, Dispose neither releases the handle nor marks this instance disposed, so the
      /// wrapper stays usable afterwards.
      /// </summary>
      private bool _disposable = true;

    #region native functions

      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_Initialize(ref IntPtr phTemplate);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_Dispose(IntPtr hTemplate);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_Clone(IntPtr hTemplate, ref IntPtr phClonedTemplate);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_FromBuffer([In] byte[] data, uint dataSize, int format, out IntPtr phTemplate);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_FromFile(string filename, int format, out IntPtr phTemplate);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_ToBuffer(IntPtr hTemplate, int format, [Out] byte[] data, ref uint dataSize);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_CompareTo(IntPtr hTemplate1, IntPtr hTemplate2, out int score);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_ToIso19794CompactCard(IntPtr hTemplate, int maxMinutiae, [Out] byte[] data, ref uint dataSize);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_Save(IntPtr hTemplate, int format, string filename);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetFingerPosition(IntPtr hTemplate, out int position);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetImpressionType(IntPtr hTemplate, out int impressionType);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetImageWidth(IntPtr hTemplate, out int width);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetImageHeight(IntPtr hTemplate, out int height);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetHorizontalResolution(IntPtr hTemplate, out int hRes);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetVerticalResolution(IntPtr hTemplate, out int vRes);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetImageQuality(IntPtr hTemplate, out int quality);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetScannerInfo(IntPtr hTemplate, out _ScannerInfoStruct scanner);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetScannerInfo(IntPtr hTemplate, ref _ScannerInfoStruct scanner);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetMinutiaCount(IntPtr hTemplate, out int mcount);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetMinutiae(IntPtr hTemplate, [Out] FingerMinutia[] minutiae);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetFingerPosition(IntPtr hTemplate, int position);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetImpressionType(IntPtr hTemplate, int impressionType);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetImageWidth(IntPtr hTemplate, int width);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetImageHeight(IntPtr hTemplate, int height);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetHorizontalResolution(IntPtr hTemplate, int hRes);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetVerticalResolution(IntPtr hTemplate, int vRes);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetImageQuality(IntPtr hTemplate, int quality);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetMinutiae(IntPtr hTemplate, FingerMinutia[] minutiae, int mcount);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_GetCbeffProductID(IntPtr hTemplate, out uint productID);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerTemplate_SetCbeffProductID(IntPtr hTemplate, uint productID);

    #endregion

      /// <summary>
      /// Get the instance handle.
      /// </summary>
      public IntPtr Handle {
         get { return _handle; }
      }
		
		/// <summary>
		/// Get or set the CBEFF product identifier held by the native template. Both directions
		/// throw FingerException on any nonzero native result.
		/// </summary>
		public uint CbeffProductID {
			get {
				if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
				uint productID;
				int _Result =  id3FingerTemplate_GetCbeffProductID(_handle, out productID);
				if (_Result != 0) {
					throw new FingerException(_Result);
				}
				return productID;
			}
			set {
				if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
				int _Result =  id3FingerTemplate_SetCbeffProductID(_handle, value);
				if (_Result != 0) {
					throw new FingerException(_Result);
				}
			}
		}
      /// <summary>
      /// Get or set the minutiae.
      /// </summary>
      public FingerMinutia[] Minutiae {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            // The array is sized by a separate MinutiaCount call, because the native call fills
            // the array it is given and receives no length.
            FingerMinutia[] minutiae = new FingerMinutia[MinutiaCount];
            int _Result = id3FingerTemplate_GetMinutiae(_handle, minutiae);
            if (_Result != 0) throw new FingerException(_Result);
            return minutiae;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            // A null value throws NullReferenceException here, before the native call.
            int _Result = id3FingerTemplate_SetMinutiae(_handle, value, (byte)value.Length);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get the minutia count.
      /// </summary>
      public int MinutiaCount {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pcount;
            int _Result = id3FingerTemplate_GetMinutiaCount(_handle, out pcount);
            if (_Result != 0) throw new FingerException(_Result);
            return pcount;
         }
      }

      /// <summary>
      /// Get or set the finger position.
      /// </summary>
      public FingerPosition Position {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pposition;
            int _Result = id3FingerTemplate_GetFingerPosition(_handle, out pposition);
            if (_Result != 0) throw new FingerException(_Result);
            return (FingerPosition)pposition;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetFingerPosition(_handle, (byte)value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the impression type.
      /// </summary>
      public FingerImpressionType ImpressionType {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pType;
            int _Result = id3FingerTemplate_GetImpressionType(_handle, out pType);
            if (_Result != 0) throw new FingerException(_Result);
            return (FingerImpressionType)pType;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetImpressionType(_handle, (byte)value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the width of the image source from which the fingerprint template was created.
      /// </summary>
      public int ImageWidth {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pwidth;
            int _Result = id3FingerTemplate_GetImageWidth(_handle, out pwidth);
            if (_Result != 0) throw new FingerException(_Result);
            return pwidth;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetImageWidth(_handle, value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the height of the image source from which the fingerprint template was created.
      /// </summary>
      public int ImageHeight {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pheight = 0;
            int _Result = id3FingerTemplate_GetImageHeight(_handle, out pheight);
            if (_Result != 0) throw new FingerException(_Result);
            return pheight;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetImageHeight(_handle, value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the fingerprint template horizontal resolution (in DPI)
      /// </summary>
      public int HorizontalResolution {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int phRes = 0;
            int _Result = id3FingerTemplate_GetHorizontalResolution(_handle, out phRes);
            if (_Result != 0) throw new FingerException(_Result);
            return phRes;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetHorizontalResolution(_handle, value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the fingerprint template vertical resolution (in DPI)
      /// </summary>
      public int VerticalResolution {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int pvRes = 0;
            int _Result = id3FingerTemplate_GetVerticalResolution(_handle, out pvRes);
            if (_Result != 0) throw new FingerException(_Result);
            return pvRes;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetVerticalResolution(_handle, value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the fingerprint image quality.
      /// </summary>
      public FingerImageQuality ImageQuality {
         get {
           if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
           int pquality;
           int _Result = id3FingerTemplate_GetImageQuality(_handle, out pquality);
           if (_Result != 0) throw new FingerException(_Result);
           return (FingerImageQuality)pquality;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerTemplate_SetImageQuality(_handle, (byte)value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or define the finger scanner device information.
      /// </summary>
      public FingerScannerInfo ScannerInfo {
         get {
            // The native value is read once and cached. Later reads return the cache without a
            // native call, so the disposed check below guards only that first read.
            if (!_captureDeviceDefined) {
               if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
               _ScannerInfoStruct scannerInfoStruct;
               int _Result = id3FingerTemplate_GetScannerInfo(_handle, out scannerInfoStruct);
               if (_Result != 0) throw new FingerException(_Result);
               _captureDevice = FingerScannerInfo.FromScannerInfoStruct(scannerInfoStruct);
               _captureDeviceDefined = true;
            }
            return _captureDevice;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            _ScannerInfoStruct scannerInfoStruct = value.ToScannerInfoStruct();
            int _Result = id3FingerTemplate_SetScannerInfo(_handle, ref scannerInfoStruct);
            if (_Result != 0) throw new FingerException(_Result);
            // The cache takes the new value only after the native write succeeds, and later reads
            // return this same object.
            _captureDevice = value;
            _captureDeviceDefined = true;
         }
      }


      /// <summary>
      /// Initializes a new instance of the FingerTemplate class.
      /// </summary>
      public FingerTemplate() {
         _captureDevice = new FingerScannerInfo();
         _captureDeviceDefined = false;
         int _Result = id3FingerTemplate_Initialize(ref _handle);
         if (_Result != 0) throw new FingerException(_Result);
      }
      
      /// <summary>
      /// Initializes a new instance of the FingerTemplate class.
      /// </summary>
      /// <param name="handle">Handle to fingerprint template resource.</param>
      /// <param name="disposable">Specify if the handle, released when dispose is used.</param>
      public FingerTemplate(IntPtr handle, bool disposable) {
         _captureDevice = new FingerScannerInfo();
         _captureDeviceDefined = false;
         // The handle is wrapped as given, with no validity check. The disposable flag decides
         // whether this instance releases it.
         this._handle = handle;
         this._disposable = disposable;
      }

      /// <summary>
      /// Releases the resources of the FingerTemplate.
      /// </summary>
      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Releases the resources of the FingerTemplate.
      /// </summary>
      /// <param name="disposing">type of Dispose</param>
      protected virtual void Dispose(bool disposing) {
         // _disposed keeps the native release to one call. The native result is ignored, and the
         // finalizer runs the same release whatever disposing says.
         if (!_disposed && _disposable) {
            id3FingerTemplate_Dispose(_handle);
            _handle = IntPtr.Zero;
            _disposed = true;
         }
      }

      /// <summary>
      /// Destructor called implicitly by the garbage collector.
      /// </summary>
      ~FingerTemplate() {
         Dispose(false);
      }

      /// <summary>
      /// Writes _captureDevice into the native template once the cache was loaded or set. Before
      /// the first ScannerInfo read or write, the template keeps its own. Callers check for
      /// disposal first.
      /// </summary>
      internal void UpdateScannerInfo() {
         if (!_captureDeviceDefined) return;
         _ScannerInfoStruct scannerInfoStruct = _captureDevice.ToScannerInfoStruct();
         int _Result = id3FingerTemplate_SetScannerInfo(_handle, ref scannerInfoStruct);
         if (_Result != 0) throw new FingerException(_Result);
      }
      
      /// <summary>
      /// Create a copy of the current instance using the same environment resources but a different minutiae object.
      /// </summary>
      public object Clone() {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
         // Pushed first so the clone carries the cached scanner info.
         UpdateScannerInfo();
         IntPtr phClonedTemplate = IntPtr.Zero;
         int _Result = id3FingerTemplate_Clone(_handle, ref phClonedTemplate);
         if (_Result != 0) throw new FingerException(_Result);
         // The clone owns and releases its own native handle, and it starts with an unloaded
         // scanner-info cache.
         return new FingerTemplate(phClonedTemplate, true);
      }

      /// <summary>
      /// Create a new instance of the FingerTemplate class from a buffer content.
      /// </summary>
      /// <param name="data">Template content data</param>
      /// <param name="dataSize">Template content data length</param>
      /// <param name="format">Template content data format</param>
      public static FingerTemplate FromBuffer(byte[] data, uint dataSize, FingerTemplateFormat format) {
         // dataSize is passed as given and is not checked against data.Length. The new instance
         // owns the returned handle.
         IntPtr phTemplate = IntPtr.Zero;
         int _Result = id3FingerTemplate_FromBuffer(data, dataSize, (int)format, out phTemplate);
         if (_Result != 0) throw new FingerException(_Result);
         return new FingerTemplate(phTemplate, true);
      }

      /// <summary>
      /// Create a new instance of a FingerTemplate from a file content.
      /// </summary>
      /// <param name="filename">Name of the file to open</param>
      public static FingerTemplate FromFile(string filename) {
         IntPtr phTemplate;
         // Format code 0 is passed here, unlike the overload below, which takes a
         // FingerTemplateFormat.
         int _Result = id3FingerTemplate_FromFile(filename, 0, out phTemplate);
         if (_Result != 0) throw new FingerException(_Result);
         return new FingerTemplate(phTemplate, true);
      }

      /// <summary>
      /// Create a new instance of a FingerTemplate from a file content.
      /// </summary>
      /// <param name="filename">Name of the file to open</param>
      /// <param name="format">File format</param>
      public static FingerTemplate FromFile(string filename, FingerTemplateFormat format) {
         IntPtr phTemplate;
         int _Result = id3FingerTemplate_FromFile(filename, (int)format, out phTemplate);
         if (_Result != 0) throw new FingerException(_Result);
         return new FingerTemplate(phTemplate, true);
      }

      /// <summary>
      /// Save fingerprint template to a file.
      /// </summary>
      /// <param name="filename">File name</param>
      /// <param name="format">Template format</param>
      public void Save(FingerTemplateFormat format, string filename) {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
         // Pushed first so the file holds the cached scanner info.
         UpdateScannerInfo();
         int _Result = id3FingerTemplate_Save(_handle, (int)format, filename);
         if (_Result != 0) throw new FingerException(_Result);
      }

      /// <summary>
      /// Exports fingerprint template into a buffer.
      /// </summary>
      /// <param name="format">Format de destination.</param>
      public byte[] ToBuffer(FingerTemplateFormat format) {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
			 byte[] data = null;
			 UInt32 dataSize = 0; 
			 UpdateScannerInfo();
			 // Two-pass export. The first call gets no buffer and a size of 0, and only an
			 // InsufficientBuffer result goes on. dataSize then gives the byte count: 512, for
			 // example, yields a 512-byte array that the second call fills. Any other first result
			 // throws.
			 int _Result = id3FingerTemplate_ToBuffer(_handle, (int)format, data, ref dataSize);
			 if (_Result == (int)FingerError.InsufficientBuffer) {
				 data = new byte[dataSize];
				 _Result = id3FingerTemplate_ToBuffer(_handle, (int)format, data, ref dataSize);
				 if (_Result != 0) throw new FingerException(_Result);
			 } else {
				 throw new FingerException(_Result);
			 }
			 return data;
      }

		/// <summary>
		/// Exports fingerprint template into an ISO 19794-2 Compact Card buffer.
		/// </summary>
		/// <param name="maxMinutiae">Maximum number of minutiae to export.</param>
		public byte[] ToIso19794CompactCard(int maxMinutiae) {
			if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
			byte[] data = null;
			UInt32 dataSize = 0; 
			UpdateScannerInfo();
			// Same two-pass size query as ToBuffer. maxMinutiae goes to both calls, so the second
			// call works with the size the first one reported.
			int _Result = id3FingerTemplate_ToIso19794CompactCard(_handle, maxMinutiae, data, ref dataSize);
			if (_Result == (int)FingerError.InsufficientBuffer) {
				data = new byte[dataSize];
				_Result = id3FingerTemplate_ToIso19794CompactCard(_handle, maxMinutiae, data, ref dataSize);
				if (_Result != 0) throw new FingerException(_Result);
			} else {
				throw new FingerException(_Result);
			}
			return data;
		}
	  
		/// <summary>
		/// Compare to another fingerprint template.
		/// </summary>
		public int CompareTo(FingerTemplate other) {
			if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
			int score;
			// other must not be null. Its disposal is not checked, so a disposed template passes
			// IntPtr.Zero to the native compare.
			int _Result = id3FingerTemplate_CompareTo(_handle, other._handle, out score);
			if (_Result != 0) throw new FingerException(_Result);
			return score;
		}

      #region image and minutiae manipulations

      /// <summary>
      /// Draw minutiae
      /// </summary>
       public void DrawMinutiae(Graphics g) {
          // Red is the default color.
          DrawMinutiae(g, Color.Red);
       }

      /// <summary>
      /// Draw minutiae
      /// </summary>
      /// <param name="g">graphic context</param>
      /// <param name="color">minutiae color</param>
      public void DrawMinutiae(Graphics g, Color color) {
         // Markers are drawn in unscaled image pixel coordinates: a circle 7 pixels across
         // centered on the minutia, and a 12-pixel line along its direction.
         Pen pen = new Pen(color, 1);
         foreach (FingerMinutia m in Minutiae) {
				float cx = m.X;
				float cy = m.Y;
				float a = 12;
				float r = 7;
				g.DrawEllipse(pen, cx - r / 2, cy - r / 2, r, r);
				// Angle is in units of 1/256 of a turn, so 64 gives 90 degrees and a line pointing
				// straight up. The sine term is subtracted because screen Y grows downward.
				g.DrawLine(pen, cx, cy, cx + (float)(a * Math.Cos(m.Angle * Math.PI / 128.0)), cy - (float)(a * Math.Sin(m.Angle * Math.PI / 128.0)));
         }
         pen.Dispose();
      }

		/// <summary>
		/// Draw minutiae
		/// </summary>
		/// <param name="g">graphic context</param>
		/// <param name="color">minutiae color</param>
		/// <param name="controlSize">The control size</param>
		public void DrawMinutiae(Graphics g, Color color, Size controlSize) {
			Pen pen = new Pen(color, 1);
			// Fits the image into the control keeping its aspect ratio, then centers it. For a
			// 400x500 image in a 200x300 control, rw is 0.5 and rh is 0.6, so ratio is 0.5. The
			// drawn image is then 200x250, cdx is 0 and cdy is 25. ImageWidth and ImageHeight are
			// read from the native template on every call.
			float rw = (float)controlSize.Width / ImageWidth;
			float rh = (float)controlSize.Height / ImageHeight;
			float ratio = Math.Min(rw, rh); 
			int cdx = (int)((controlSize.Width - (ImageWidth * ratio)) / 2);
			int cdy = (int)((controlSize.Height - (ImageHeight * ratio)) / 2);
			foreach (FingerMinutia m in Minutiae) {
				float cx = m.X * ratio + cdx;
				float cy = m.Y * ratio + cdy;
				// Marker sizes scale with the ratio, so they keep the same size relative to the
				// drawn image.
				float a = 12 * ratio;
				float r = 7 * ratio;
				g.DrawEllipse(pen, cx - r / 2, cy - r / 2, r, r);
				g.DrawLine(pen, cx, cy, cx + (float)(a * Math.Cos(m.Angle * Math.PI / 128.0)), cy - (float)(a * Math.Sin(m.Angle * Math.PI / 128.0)));
			}
			pen.Dispose();
		}
      #endregion
   }
}
