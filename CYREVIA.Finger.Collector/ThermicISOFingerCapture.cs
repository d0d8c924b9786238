/*
 * Holds process-wide static instances of a fingerprint license and capture object, created when
 * the type initializes, and names the collect and verify actions.
 */
namespace CYREVIA.Finger.Collector
{
    using galnerix.Fingerprint;
    using System.Drawing.Imaging;

    public static class ThermicISOFingerCapture
    {
        private static FingerLicense gFingerLicense = new FingerLicense();
        private static FingerCapture gFingerCapture = new FingerCapture(true);

        public enum CollectAction { Collect, Verify }

        public static FingerCapture FingerCapture
        {
            get { return ThermicISOFingerCapture.gFingerCapture; }
            // Replacing this instance changes what every caller of the property gets, since they
            // all share one static field.
            set { ThermicISOFingerCapture.gFingerCapture = value; }
        }
    }
}
