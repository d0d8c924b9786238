using System;
using System.Runtime.InteropServices;

namespace galnerix.Fingerprint {
   /// <summary>
   /// FingerMatch class providing methods to match fingerprint templates and get the comparison score.
   /// </summary>
   public class FingerMatch : IDisposable {
      private bool _disposed;
      private IntPtr _handle = IntPtr.Zero;
      /// <summary>
      /// Holds the details from the last successful Verify. It stays at its default before that,
      /// and Compare never changes it.
      /// </summary>
      private FingerMatchVerificationDetails _verifDetails;

    #region native functions

      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_Initialize(out IntPtr phMatch);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_Dispose(IntPtr hMatch);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_GetMaximumRotation(IntPtr hMatch, out int param);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_SetMaximumRotation(IntPtr hMatch, [In] int param);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_GetAcceptanceLevel(IntPtr hMatch, out int param);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_SetAcceptanceLevel(IntPtr hMatch, [In] int param);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_Compare(IntPtr hMatch, IntPtr hTemplate1, IntPtr hTemplate2, out int score);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_Verify(IntPtr hMatch, IntPtr hTemplate, IntPtr hFMR, out int decision);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_VerifyRecord(IntPtr hMatch, IntPtr hFMR1, IntPtr hFMR2, out int decision);
      [DllImport("id3Finger.dll")]
      private static extern int id3FingerMatch_GetVerificationDetails(IntPtr hMatch, out FingerMatchVerificationDetails details);
    #endregion

      /// <summary>
      /// Detailled information about verification process.
      /// </summary>
      public FingerMatchVerificationDetails VerificationDetails {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            // Returns the stored copy; no native call is made here.
            return _verifDetails;
         }
      }
      /// <summary>
      /// Get or set the maximum rotation used to compare two minutiae.
      /// </summary>
      public int MaximumRotation {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int param = 0;
            int _Result = id3FingerMatch_GetMaximumRotation(_handle, out param);
            if (_Result != 0) throw new FingerException(_Result);
            return param;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerMatch_SetMaximumRotation(_handle, value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Get or set the acceptance level used to decide matching.
      /// </summary>
      public FingerMatchAcceptanceLevel AcceptanceLevel {
         get {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int param = 0;
            int _Result = id3FingerMatch_GetAcceptanceLevel(_handle, out param);
            if (_Result != 0) throw new FingerException(_Result);
            return (FingerMatchAcceptanceLevel)param;
         }
         set {
            if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
            int _Result = id3FingerMatch_SetAcceptanceLevel(_handle, (ushort)value);
            if (_Result != 0) throw new FingerException(_Result);
         }
      }

      /// <summary>
      /// Initializes a new instance of the FingerMatch class with default mathing parameters.
      /// </summary>
      public FingerMatch() {
         int _Result = id3FingerMatch_Initialize(out _handle);
         if (_Result != 0) throw new FingerException(_Result);
      }

      /// <summary>
      /// Initializes a new instance of the FingerMatch class.
      /// </summary>
      /// <param name="rotation_max">Maximum rotation used to compare two minutiae.</param>
      public FingerMatch(int rotation_max) {
         int _Result = id3FingerMatch_Initialize(out _handle);
         if (_Result == 0) {
            _Result = id3FingerMatch_SetMaximumRotation(_handle, rotation_max);
         }
         // If setting the rotation fails, the constructor throws after the native handle already
         // exists. The finalizer still runs for such an object and releases that handle.
         if (_Result != 0) throw new FingerException(_Result);
      }

      /// <summary>
      /// Releases resources used by the FingerMatch.
      /// </summary>
      public void Dispose() {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      /// <summary>
      /// Releases resources used by the FingerMatch.
      /// </summary>
      /// <param name="disposing">type of Dispose</param>
      protected virtual void Dispose(bool disposing) {
         // Unlike FingerTemplate, the handle here is always owned and released. The native result
         // is ignored, and the _disposed flag keeps the release to one call.
         if (!_disposed) {
            id3FingerMatch_Dispose(_handle);
            _handle = IntPtr.Zero;
            _disposed = true;
         }
      }

      /// <summary>
      /// Destructor called implicitly by the garbage collector.
      /// </summary>
      ~FingerMatch() {
         Dispose(false);
      }

      /// <summary>
      /// Generate a correlation score by correlating candidate and reference instances of the FingerTemplate objects.
      /// </summary>
      /// <param name="candidate">Candidate fingerprint instance.</param>
      /// <param name="reference">Reference fingerprint instance.</param>
      public int Compare(FingerTemplate candidate, FingerTemplate reference) {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
         int _Score;
         // Templates are not checked for null or disposal, so a disposed template passes
         // IntPtr.Zero.
         int _Result = id3FingerMatch_Compare(_handle, candidate.Handle, reference.Handle, out _Score);
         if (_Result != 0) throw new FingerException(_Result);
         return _Score;
      }

      /// <summary>
      /// Verify fingerprint template against fingerprint reference.
      /// </summary>
      /// <param name="candidate">Candidate fingerprint template.</param>
      /// <param name="reference">Reference fingerprint record.</param>
      public FingerMatchDecision Verify(FingerTemplate candidate, FingerTemplateRecord reference) {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
         int _Decision;
         int _Result = id3FingerMatch_Verify(_handle, candidate.Handle, reference.Handle, out _Decision);
         // Details are fetched only after a successful verify. If fetching them fails, the
         // decision is dropped and the exception is thrown instead.
         if (_Result == 0) {
            _Result = id3FingerMatch_GetVerificationDetails(_handle, out _verifDetails);
         }
         if (_Result != 0) throw new FingerException(_Result);
         return (FingerMatchDecision)_Decision;
      }
      
      /// <summary>
      /// Verify fingerprint template against fingerprint reference.
      /// </summary>
      /// <param name="candidate">Candidate fingerprint record.</param>
      /// <param name="reference">Reference fingerprint record.</param>
      public FingerMatchDecision Verify(FingerTemplateRecord candidate, FingerTemplateRecord reference) {
         if (_disposed) throw new ObjectDisposedException(this.GetType().ToString());
         int _Decision;
         int _Result = id3FingerMatch_VerifyRecord(_handle, candidate.Handle, reference.Handle, out _Decision);
         // Same order as the overload above: details are fetched only after a successful verify,
         // and a failed fetch drops the decision.
         if (_Result == 0) {
            _Result = id3FingerMatch_GetVerificationDetails(_handle, out _verifDetails);
         }
         if (_Result != 0) throw new FingerException(_Result);
         return (FingerMatchDecision)_Decision;
      }

   }
}
