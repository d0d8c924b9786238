namespace galnerix.Fingerprint {

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps a native finger template record handle. It also keeps a managed list of FingerTemplate
/// wrappers that Add/Remove update only after the native call succeeds.
/// </summary>
public class FingerTemplateRecord : IDisposable, ICloneable {
    /// <summary>
    /// Zero until Initialize or the internal constructor assigns it. Dispose sets it back to zero.
    /// </summary>
    private IntPtr _hFMR = IntPtr.Zero;
    /// <summary>
    /// When false, Dispose and the finalizer never release the native record. Only the internal
    /// constructor sets this.
    /// </summary>
    private bool _disposable = true;
    private bool _disposed = false; // To detect redundant calls

    // Collection to store managed FingerTemplate objects.
    private List<FingerTemplate> _templates = new List<FingerTemplate>();
    /// <summary>
    /// A read-only view over _templates itself, so later Add/Remove calls show through it.
    /// </summary>
    private FingerTemplateList _templatesRO;

    /// <summary>
    /// Returns the id3FingerTemplateRecord Handle
    /// </summary>
    public IntPtr Handle {
        get { return _hFMR; }
    }

    /// <summary>
    /// Returns the number of the FingerTemplate objects.
    /// </summary>
    public int TemplateCount {
        get {
            if(this._disposed) {
                throw new ObjectDisposedException( GetType().ToString() );
            }
            
            int res, nCount = 0;
            // Always asks the native record, not _templates.
            res = FingerTemplateRecord.id3FingerTemplateRecord_GetTemplateCount(this._hFMR, out nCount);
            if(res != 0) {
                throw new FingerException( res );
            }
            return nCount;
        }
    }

    /// <summary>
    /// Returns a read-only list of the FingerTemplates held by this FingerTemplateRecord.
    /// </summary>
    public FingerTemplateList Templates {
        get { return _templatesRO; }
    }

    #region DLL Imports

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_Initialize(out IntPtr phFMR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_Dispose(IntPtr hFMR, int freeTemplates);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_Clone(IntPtr hFMR, ref IntPtr phClonedFMR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_FromFile(String filename, int format, out IntPtr phFMR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_FromBuffer([In]Byte[] data, UInt32 dataSize, int format, out IntPtr phFMR);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_ToBuffer(IntPtr hFMR, int format, [Out]Byte[] data, ref UInt32 dataSize);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_Save(IntPtr hFMR, int format, String filename);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_GetTemplateCount(IntPtr hFMR, out int count);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_GetTemplate(IntPtr hFMR, int index, out IntPtr phTemplate);

    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_AddTemplate(IntPtr hFMR, IntPtr hTemplate);
    
    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_RemoveTemplate(IntPtr hFMR, IntPtr hTemplate);
    
    [DllImport("id3Finger.dll", CharSet=CharSet.Ansi)]
    private static extern int id3FingerTemplateRecord_RemoveTemplateAt(IntPtr hFMR, int index);

    #endregion

    /// <summary>
    /// Constructor method.
    /// </summary>
    public FingerTemplateRecord() {
        //Initialize storage FingerTemplateList
        _templatesRO = new FingerTemplateList(this._templates);

        // Initialize writes the new handle through the out argument. Any nonzero result throws.
        int res = FingerTemplateRecord.id3FingerTemplateRecord_Initialize(out this._hFMR);
        if(res != 0) {
            throw new FingerException(res);
        }
    }

    /// <summary>
    /// Constructor method. This method is used by FingerScanner,
    /// but is marked as internal in order to use it by other classes in the assembly. 
    /// </summary>
    /// <param name="handle">FingerTemplateRecord Handle</param>
    /// <param name="disposable">IDisposable's property</param>
    internal FingerTemplateRecord(IntPtr handle, bool disposable) {
        //Initialize storage FingerTemplateList
        _templatesRO = new FingerTemplateList(this._templates);

        // The handle must be stored before TemplateCount runs, because TemplateCount queries the
        // native record through _hFMR.
        this._hFMR = handle;
        // true means this wrapper releases the native record on Dispose.
        this._disposable = disposable;
        
        int n = TemplateCount;

        for(int i=0; i<n; i++) {
            // Wrappers are added in index order, so the _templates position matches the native
            // index. RemoveTemplateAt depends on this.
            this._templates.Add(GetInternalTemplate(i));
        }		
    }


    /// <summary>
    /// This method gets some FingerTemplate in the collection, but
    /// doesn't copy it so the FingerTemplate objects point to 
    /// previously obtained img's.
    /// </summary>
    /// <param name="index">FingerTemplate's index</param>
    /// <returns>Required FingerTemplate</returns>
    private FingerTemplate GetInternalTemplate(int index) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        // Accepts only 0..255. For example, 256 throws IndexOutOfRangeException before any native
        // call.
        if ((index < 0) || (index > 255)) { 
            throw new IndexOutOfRangeException();
        }

        IntPtr _hTemplate = IntPtr.Zero;
        
        int res = FingerTemplateRecord.id3FingerTemplateRecord_GetTemplate(this._hFMR, index, out _hTemplate);
        if(res != 0) {
            throw new FingerException( res );
        }
        
        return new FingerTemplate(_hTemplate, false);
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
    protected virtual void Dispose(bool disposing){
        // Runs only for an owned record, and only once. For a non-owned record nothing is
        // released, and _disposed stays false.
        if(!this._disposed && this._disposable) {
            // The result code is not checked, so Dispose does not throw from here.
            FingerTemplateRecord.id3FingerTemplateRecord_Dispose(this._hFMR, 0);
            this._hFMR = IntPtr.Zero; // Set the handle to NULL
            this._disposed = true;
        }
    }

    #endregion

    /// <summary>
    /// Destructor method. Call Dispose() method.
    /// </summary>
    ~FingerTemplateRecord() {
        // The disposing flag is not consulted, so the finalizer releases the native record the
        // same way an explicit Dispose does.
        Dispose(false);
    }

    #region ICloneable Members

    /// <summary>
    /// Clones a FingerTemplateRecord.
    /// </summary>
    /// <returns>A clone of the current FingerTemplateRecord.</returns>
    public object Clone() {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        IntPtr hClonedFMR = IntPtr.Zero;
        int res = FingerTemplateRecord.id3FingerTemplateRecord_Clone(this._hFMR, ref hClonedFMR);
        if(res != 0) {
            throw new FingerException( res );
        }
        // The clone owns its native record and builds its own template wrappers from the cloned
        // handle.
        return new FingerTemplateRecord(hClonedFMR, true);
    }
    #endregion

    /// <summary>
    /// Loads a FingerTemplateRecord from a file.
    /// </summary>
    /// <param name="filename">The path of the file to load.</param>
    /// <param name="format">The file format of the file at path.</param>
    /// <returns>The newly loaded FingerTemplateRecord.</returns>
    public static FingerTemplateRecord FromFile(string filename, FingerTemplateFormat format) {
        IntPtr hFMR = IntPtr.Zero;
        int res = FingerTemplateRecord.id3FingerTemplateRecord_FromFile(filename, (int)format, out hFMR);
        if(res != 0) {
            throw new FingerException( res );
        }
		
        // The caller owns the returned record and should Dispose it.
        return new FingerTemplateRecord(hFMR, true);
    }

    /// <summary>
    /// Creates a FingerTemplateRecord from a block of memory containing a FingerTemplateRecord in one of the supported file formats.
    /// </summary>
    /// <param name="data">A block of memory containing the FingerTemplateRecord.</param>
    /// <param name="dataSize">The number of bytes to read from data.</param>
    /// <param name="format">The FingerTemplateRecord format to use for the loaded FingerTemplateRecord.</param>
    /// <returns>The newly loaded FingerTemplateRecord.</returns>
    public static FingerTemplateRecord FromBuffer(Byte[] data, UInt32 dataSize, FingerTemplateFormat format) {
        IntPtr hFMR = IntPtr.Zero;
        // dataSize is passed through as given. It is not compared with data.Length here.
        int res = FingerTemplateRecord.id3FingerTemplateRecord_FromBuffer(data, dataSize, (int)format, out hFMR);
        if(res != 0) {
            throw new FingerException( res );
        }
		
        return new FingerTemplateRecord(hFMR, true);
    }

    /// <summary>
    /// Writes a FingerTemplateRecord to a file.
    /// </summary>
    /// <param name="format">The FingerTemplateRecord format to use for the written file.</param>
    /// <param name="filename">The target file path.</param>
    public void Save(FingerTemplateFormat format, string filename) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        int res = FingerTemplateRecord.id3FingerTemplateRecord_Save(this._hFMR, (int)format, filename);
        if(res != 0) {
            throw new FingerException( res );
        }
    }

    /// <summary>
    /// Writes a FingerTemplateRecord to a block of memory.
    /// </summary>
    /// <param name="format">The FingerTemplateRecord format to use for the written file.</param>
    /// <returns>A block of memory containing the written FingerTemplateRecord.</returns>
    public Byte[] ToBuffer(FingerTemplateFormat format) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        byte[] data = null;
        uint   dataSize = 0;
        // First call: a null buffer and size 0 ask the native side for the needed size, which it
        // writes back into dataSize.
        int res = FingerTemplateRecord.id3FingerTemplateRecord_ToBuffer(this._hFMR, (int)format, data, ref dataSize);
        
        // Only InsufficientBuffer leads to the second call. Any other result from the sizing call
        // is thrown as a FingerException.
        if (res == (int)FingerError.InsufficientBuffer) { // not enough buffer size, GALNERIX_ERROR_FMD_BUFFER_OVERFLOW
            // The buffer is sized exactly to the byte count reported by the first call.
            data = new byte[dataSize];
            res = FingerTemplateRecord.id3FingerTemplateRecord_ToBuffer(this._hFMR, (int)format, data, ref dataSize);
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
    /// Adds a FingerTemplate.
    /// </summary>
    /// <param name="fingerTemplate">The FingerTemplate to add.</param>
    public void AddTemplate(FingerTemplate fingerTemplate) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        // The native add runs first. The managed list changes only if it succeeds.
        int res = FingerTemplateRecord.id3FingerTemplateRecord_AddTemplate(this._hFMR, fingerTemplate.Handle);
        if(res != 0) {
            throw new FingerException( res );
        }

        // Stores the caller's own FingerTemplate instance, not a copy.
        this._templates.Add(fingerTemplate);
    }

    /// <summary>
    /// Removes a FingerTemplate.
    /// </summary>
    /// <param name="fingerTemplate">The FingerTemplate to be removed.</param>
    public void RemoveTemplate(FingerTemplate fingerTemplate) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        int res = FingerTemplateRecord.id3FingerTemplateRecord_RemoveTemplate(this._hFMR, fingerTemplate.Handle);
        if(res != 0) {
            throw new FingerException( res );
        }

        // List.Remove returns false and does nothing if the instance is not in _templates.
        this._templates.Remove(fingerTemplate);

    }

    /// <summary>
    /// Removes a FingerTemplate from the specified index.
    /// </summary>
    /// <param name="index">The index of the FingerTemplate to be removed.</param>
    public void RemoveTemplateAt(int index) {
        if(this._disposed) {
            throw new ObjectDisposedException( GetType().ToString() );
        }
        // The native removal runs first. If it fails, _templates is left untouched.
        int res = FingerTemplateRecord.id3FingerTemplateRecord_RemoveTemplateAt(this._hFMR, index);
        if(res != 0) {
            throw new FingerException( res );
        }

        // Uses the same index as the native side, which assumes _templates is in the native order.
        this._templates.RemoveAt(index);
    }
}

} // namespace Galnerix.Fingerprint
