namespace galnerix.Fingerprint {

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native finger image record handle. It also keeps a managed list of FingerImage wrappers
/// that Add/Remove update only after the native call succeeds.
/// </summary>
public class FingerImageRecord : IDisposable, ICloneable {
    /// <summary>
    /// Zero until Initialize or the internal constructor assigns it. Dispose sets it back to zero.
    /// </summary>
    private IntPtr _handle = IntPtr.Zero;
    /// <summary>
    /// When false, Dispose and the finalizer never release the native record, so another owner
    /// keeps it alive. Only the internal constructor sets this.
    /// </summary>
    private bool _disposable = true;
    private bool _disposed = false; // To detect redundant calls

    // Collection to store managed FingerImage objects.
    private List<FingerImage> _images;
    /// <summary>
    /// A read-only view over _images itself, not a copy, so later Add/Remove calls show through it.
    /// </summary>
    private FingerImageList _imagesRO;

    /// <summary>
    /// Returns the id3FingerImageRecord Handle
    /// </summary>
    public IntPtr Handle {
        // Has no disposed check. After Dispose it returns zero.
        get { return _handle; }
    }

    /// <summary>
    /// Returns the number of the FingerImage objects.
    /// </summary>
    public int ImageCount {
        get {
            if(this._disposed) {
                throw new ObjectDisposedException(GetType().ToString());
            }
            
            int res, nCount;
            // Always asks the native record, not _images. The two can differ for a record built
            // with the public constructor, because that constructor does not fill _images.
            res = FingerImageRecord.id3FingerImageRecord_GetImageCount(this._handle, out nCount);
            if(res != 0) {
                throw new FingerException(res);
            }

            return nCount;
        }
    }

    /// <summary>
    /// Returns a read-only list of the FingerImages held by this FingerImageRecord.
    /// </summary>
    public FingerImageList Images {
        // Has no disposed check. It reflects the managed list, not a fresh native query.
        get { return _imagesRO; }
    }
		
    /// <summary>
    /// Gets or sets the default compression algorithm to be used when
    ///  compressing the FingerImages embedded in this FingerImageRecord.
    /// </summary>
    public FingerImageCompressionAlgorithm DefaultCompressionAlgorithm {
        get {
            if(_disposed) {
                throw new ObjectDisposedException(GetType().ToString());
            }
            
            int res, compressionAlgorithm;
            res = FingerImageRecord.id3FingerImageRecord_GetDefaultCompressionAlgorithm(_handle, out compressionAlgorithm);
            if(res != 0) {
                throw new FingerException(res);
            }
            
            // A cast from int to an enum does not check the value, so an unknown native code comes
            // back as an unnamed enum value.
            return (FingerImageCompressionAlgorithm)compressionAlgorithm;            
        }
        set {
            if(_disposed) {
                throw new ObjectDisposedException(GetType().ToString());
            }
            
            int res;
            res = FingerImageRecord.id3FingerImageRecord_SetDefaultCompressionAlgorithm(_handle, (int)value);
            if(res != 0) {
                throw new FingerException(res);
            }
        }
    }

    #region DLL Imports

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_Initialize(ref IntPtr phFIR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_Dispose(IntPtr hFIR, int disposeImages);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_Clone(IntPtr hFIR, ref IntPtr phClonedFIR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_FromFile(String filename, int format, ref IntPtr phFIR);
		
    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    internal static extern int id3FingerImageRecord_FromBuffer([In]Byte[] data, UInt32 dataSize, int format, ref IntPtr phFIR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_ToBuffer(IntPtr hFIR, int format, [Out]Byte[] data, ref UInt32 dataSize);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_Save(IntPtr hFIR, int format, String filename);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_GetImageCount(IntPtr hFIR, out int count);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_GetImage(IntPtr hFIR, int index, ref IntPtr phImage);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_AddImage(IntPtr hFIR, IntPtr hImage);
    
    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_RemoveImage(IntPtr hFIR, IntPtr hImage);
    
    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_RemoveImageAt(IntPtr hFIR, int index);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_GetDefaultCompressionAlgorithm(
            IntPtr   hFIR,
            out Int32 compressionAlgorithm
            );

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerImageRecord_SetDefaultCompressionAlgorithm(
            IntPtr hFIR,
            int compressionAlgorithm
            );


    #endregion        		

    /// <summary>
    /// Constructor method.
    /// </summary>
    public FingerImageRecord() {
        //Initialize storage FingerImageArray
        this._images = new List<FingerImage>();
        // The list and its view are built before the native call, so they exist whatever
        // Initialize returns.
        this._imagesRO = new FingerImageList(this._images);

        // Initialize writes the new handle through the ref argument. Any nonzero result throws
        // before the constructor returns.
        int res = FingerImageRecord.id3FingerImageRecord_Initialize(ref this._handle);
        if(res != 0) {			
            throw new FingerException(res);
        }
    }

    /// <summary>
    /// Constructor method. This method is used by FingerScanner,
    /// but is marked as internal in order to use it by other classes in the assembly. 
    /// </summary>
    /// <param name="handle">FingerImageRecord Handle</param>
    /// <param name="disposable">IDisposable's property</param>
    internal FingerImageRecord(IntPtr handle, bool disposable) {
        //Initialize storage FingerImageArray
        this._images = new List<FingerImage>();
        this._imagesRO = new FingerImageList(this._images);

        // The handle must be stored before ImageCount runs, because ImageCount queries the native
        // record through _handle.
        this._handle = handle;
        // true means this wrapper releases the native record on Dispose. false leaves release to
        // another owner.
        this._disposable = disposable;
        
        int n = ImageCount;
        
        for(int i=0; i<n; i++) {
            // Wrappers are added in index order 0..n-1, so the _images position matches the native
            // index. RemoveImageAt depends on this.
            this._images.Add( GetInternalImage(i) );
        }		
    }


    /// <summary>
    /// This method gets some FingerImage in the collection, but
    /// doesn't copy it so the FingerImage objects point to 
    /// previously obtained img's.
    /// </summary>
    /// <param name="index">FingerImage's index</param>
    /// <returns>Required FingerImage</returns>
    private FingerImage GetInternalImage(int index) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        // Accepts only 0..255. For example, 255 passes and 256 throws IndexOutOfRangeException
        // before any native call.
        if((index < 0) || (index > 255)) {
            throw new IndexOutOfRangeException();
        }
        
        // The range check above keeps the value within Byte, so this cast does not wrap.
        IntPtr _hImage = IntPtr.Zero;
        
        int res = FingerImageRecord.id3FingerImageRecord_GetImage(this._handle, index, ref _hImage);
        if(res != 0) {
            throw new FingerException(res);
        }
        
        return new FingerImage(_hImage, false);
    }


    #region IDisposable Members
        
    /// <summary>
    ///  Dispose method that frees all resources used by this instance
    /// </summary>
    public void Dispose() {
        Dispose(true);
        // Dispose(true) has already released the handle, so the finalizer is suppressed to keep it
        // from running the release path again.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    ///  Core dispose method. Frees all resources used by this instance.
    /// </summary>
    /// <param name="disposing">Indicates weither user has called the method explicitly or not.</param>
    protected virtual void Dispose(bool disposing) {
        // Runs only for an owned record, and only once. For a non-owned record nothing is
        // released, and _disposed stays false.
        if(!this._disposed && this._disposable) {
            // The result code is not checked, so Dispose does not throw from here, including when
            // called from the finalizer.
            FingerImageRecord.id3FingerImageRecord_Dispose(this._handle, 0);
            // After this, Handle reads zero.
            this._handle = IntPtr.Zero; // Set the handle to NULL
            this._disposed = true;
        }
    }

    #endregion

    /// <summary>
    /// Destructor method. Call Dispose() method.
    /// </summary>
    ~FingerImageRecord() {
        // The disposing flag is not consulted in Dispose(bool), so the finalizer releases the
        // native record the same way an explicit Dispose does.
        Dispose( false );
    }

    #region ICloneable Members

    /// <summary>
    /// Clones a FingerImageRecord.
    /// </summary>
    /// <returns>A clone of the current FingerImageRecord.</returns>
    public object Clone() {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        IntPtr hClonedFIR = IntPtr.Zero;
        // The native clone writes a new, separate handle into hClonedFIR.
        int res = FingerImageRecord.id3FingerImageRecord_Clone(this._handle, ref hClonedFIR);
        if(res != 0) {
            throw new FingerException( res );
        }
        // The clone owns its native record and builds its own image wrappers from the cloned
        // handle. It shares no wrappers with this instance.
        return new FingerImageRecord(hClonedFIR, true);
    }

    #endregion

    /// <summary>
    /// Loads a FingerImageRecord from a file.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <param name="format">The file format of the file at path.</param>
    /// <returns>The newly loaded FingerImageRecord.</returns>
    public static FingerImageRecord FromFile(string filename, FingerImageRecordFormat format) {
        IntPtr hFIR = IntPtr.Zero;
        int res = FingerImageRecord.id3FingerImageRecord_FromFile(filename, (int)format, ref hFIR);
        if(res != 0) {
            throw new FingerException( res );
        }
		
        // The caller owns the returned record and should Dispose it.
        return new FingerImageRecord(hFIR, true);
    }

    /// <summary>
    /// Creates a FingerImageRecord from a block of memory containing a 
    /// FingerImageRecord in one of the supported file formats.
    /// </summary>
    /// <param name="data">A pointer a block of memory containing the FingerImageRecord.</param>
    /// <param name="dataSize">The number of bytes to read from data.</param>
    /// <param name="format">The FingerImageRecord format to use for the loaded FingerImageRecord.</param>
    /// <returns>The newly loaded FingerImageRecord.</returns>
    public static FingerImageRecord FromBuffer(Byte[] data, UInt32 dataSize, FingerImageRecordFormat format) {
        IntPtr hFIR = IntPtr.Zero;
        // dataSize is passed through as given. It is not compared with data.Length here.
        int res = FingerImageRecord.id3FingerImageRecord_FromBuffer(data, dataSize, (int)format, ref hFIR);
        if(res != 0) {
            throw new FingerException( res );
        }
		
        // The caller owns the returned record and should Dispose it.
        return new FingerImageRecord(hFIR, true);
    }

    /// <summary>
    /// Writes a FingerImageRecord to a file.
    /// </summary>
    /// <param name="format">The FingerImageRecord format to use for the written file.</param>
    /// <param name="filename">The target file path.</param>
    public void Save(FingerImageRecordFormat format, string filename) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        int res = FingerImageRecord.id3FingerImageRecord_Save(this._handle, (int)format, filename);
        if(res != 0) {
            throw new FingerException( res );
        }
    }

    /// <summary>
    /// Writes a FingerImageRecord to a block of memory.
    /// </summary>
    /// <param name="format">The FingerImageRecord format to use for the written file.</param>
    /// <returns>A block of memory containing the written FingerImageRecord.</returns>
    public Byte[] ToBuffer(FingerImageRecordFormat format) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        byte[] data = null;
        uint   dataSize = 0;
        // First call: a null buffer and size 0 ask the native side for the needed size, which it
        // writes back into dataSize.
        int res = FingerImageRecord.id3FingerImageRecord_ToBuffer(this._handle, (int)format, data, ref dataSize);
        // Only InsufficientBuffer leads to the second call. Any other result from the sizing call
        // is thrown as a FingerException.
        if (res == (int)FingerError.InsufficientBuffer) { // not enough buffer size, GALNERIX_ERROR_IMAGE_BUFFER_OVERFLOW
			// The buffer is sized exactly to the byte count reported by the first call.
			data = new byte[dataSize];
			res = FingerImageRecord.id3FingerImageRecord_ToBuffer(this._handle, (int)format, data, ref dataSize);
            if(res != 0) {
                throw new FingerException( res );
            }
		return data;
    	}
	else {
            throw new FingerException( res );
	}
    }

    /// <summary>
    /// Adds a FingerImage.
    /// </summary>
    /// <param name="fingerImage">The FingerImage to add.</param>
    public void AddImage(FingerImage fingerImage) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        // The native add runs first. The managed list changes only if it succeeds, so a failed add
        // leaves both lists unchanged.
        int res = FingerImageRecord.id3FingerImageRecord_AddImage(this._handle, fingerImage.Handle);
        if(res != 0) {
            throw new FingerException( res );
        }

        // Stores the caller's own FingerImage instance, not a copy.
        this._images.Add(fingerImage);
    }

    /// <summary>
    /// Removes a FingerImage.
    /// </summary>
    /// <param name="fingerImage">The FingerImage to be removed.</param>
    public void RemoveImage(FingerImage fingerImage) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        int res = FingerImageRecord.id3FingerImageRecord_RemoveImage(this._handle, fingerImage.Handle);
        if(res != 0) {
            throw new FingerException( res );
        }

        // List.Remove returns false and does nothing if the instance is not in _images.
        this._images.Remove(fingerImage);
    }

    /// <summary>
    /// Removes a FingerImage from the specified index.
    /// </summary>
    /// <param name="index">The index of the FingerImage to be removed.</param>
    public void RemoveImageAt(int index) {
        if(this._disposed) {
            throw new ObjectDisposedException(GetType().ToString());
        }
        // The native removal runs first. If it fails, _images is left untouched.
        int res = FingerImageRecord.id3FingerImageRecord_RemoveImageAt(this._handle, index);
        if(res != 0) {
            throw new FingerException( res );
        }

        // Uses the same index as the native side, which assumes _images is in the native order.
        this._images.RemoveAt(index);
    }
}

} // namespace Galnerix.Fingerprint
