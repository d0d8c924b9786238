/*
 * Verifies a live fingerprint reading against a stored INCITS 378 template through the NBioBSP
 * SDK, and reports progress on the supplied labels, picture box and blink timer. OpenCommunication
 * creates the device object and must come first, because both the FingerToCompare setter and
 * StartCapture use it. The template set through FingerToCompare is converted once into
 * gBaseToCompare. Each StartCapture then reads one finger into CapturedFirs, compares it with that
 * base through FingersMatch, and records the outcome in FingerOK. The finish callback stops the
 * timer when a capture ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CYREVIA.Finger.FingerReader
{
    public class OpticalMatcher
    {
        /// <summary>
        /// Write-only. Converts the template bytes into the FIR that FingersMatch compares against.
        /// Conversion errors are shown in message boxes and clear the template, so no later reading
        /// matches an earlier one.
        /// </summary>
        public byte[] FingerToCompare { set { this.setToCompare(value); } }
        /// <summary>
        /// True after a reading matches and false after a mismatch; a failed capture leaves it
        /// unchanged.
        /// </summary>
        public Boolean FingerOK { get; set; }

        /// <summary>
        /// Return value of StartCapture, cleared at the start of each call.
        /// </summary>
        private bool gCaptured;
        NITGEN.SDK.NBioBSP.NBioAPI Device;
        NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_OPTION DeviceOptions;
        /// <summary>
        /// Latest live reading, written by StartCapture and compared by FingersMatch.
        /// </summary>
        NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR CapturedFirs;
        /// <summary>
        /// Reference reading built from the template by setToCompare; set to null when the
        /// conversion throws.
        /// </summary>
        NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR gBaseToCompare;
        private Label lblStatus { get; set; }
        private Label lblResult { get; set; }
        private Label lblFinger { get; set; }
        private System.Windows.Forms.Timer bLink { get; set; }
        private System.Windows.Forms.PictureBox ImageFinger { get; set; }

        public OpticalMatcher(Label pStatus, Label pResult, System.Windows.Forms.PictureBox pImageFinger, Label pFinger, System.Windows.Forms.Timer pbLink)
        {
            this.lblStatus = pStatus;
            this.lblResult = pResult;
            this.lblFinger = pFinger;
            this.ImageFinger = pImageFinger;
            this.FingerOK = false;
            this.bLink = pbLink;
        }

        /// <summary>
        /// Must run before FingerToCompare is set and before StartCapture. Returns false when no
        /// reader is enumerated, and exceptions are rethrown to the caller.
        /// </summary>
        public bool OpenCommunication()
        {
            try
            {
                this.Device = new NITGEN.SDK.NBioBSP.NBioAPI();
                this.DeviceOptions = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_OPTION();
                short[] devices;
                uint pDeviceCount;
                this.Device.EnumerateDevice(out pDeviceCount, out devices);
                if (pDeviceCount == 0) { return false; }
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the reading with a new empty FIR rather than null, resets the finger label to
        /// black "not captured" text, and blanks the result label.
        /// </summary>
        public void ResetCaptures()
        {
            this.CapturedFirs = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR();
            this.lblFinger.ForeColor = Color.Black;
            this.lblFinger.Text = "Não capturada.";
            this.lblFinger.Refresh();
            this.lblResult.Text = "";
            this.lblResult.Refresh();
        }

        /// <summary>
        /// Reads one finger and returns true only if it matches gBaseToCompare. Unlike enrollment,
        /// there is no second reading and no nested call.
        /// </summary>
        public bool StartCapture()
        {
            this.gCaptured = false;
            this.SetDeviceOptions();
            this.lblResult.Text = "";
            this.lblStatus.Text = "Coloque o dedo no sensor";
            this.lblStatus.Refresh();
            this.ImageFinger.Refresh();
            this.bLink.Enabled = true;

            // The reader is opened and closed around the single capture.
            this.Device.OpenDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);
            NITGEN.SDK.NBioBSP.NBioAPI.Type.HFIR hFIR;
            this.Device.Capture(out hFIR, -1, this.DeviceOptions);
            this.Device.CloseDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);
            // On a failed capture only the status text changes; FingerOK and CapturedFirs keep
            // their previous values.
            if (hFIR == null)
            {
                this.lblStatus.Text = "Falha na captura.";
            }
            else
            {
                this.lblFinger.Text = "Capturada";
                this.lblFinger.ForeColor = Color.Green;
                this.lblFinger.Refresh();
                NITGEN.SDK.NBioBSP.NBioAPI.Export export = new NITGEN.SDK.NBioBSP.NBioAPI.Export(this.Device);
                // The FIR is written straight into the field that FingersMatch reads on the next
                // line.
                this.Device.GetFIRFromHandle(hFIR, out this.CapturedFirs, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_FORMAT.STANDARD);
                if (this.FingersMatch)
                {
                    this.lblResult.Text = "Digitais combinam.";
                    this.lblResult.ForeColor = Color.Green;
                    NITGEN.SDK.NBioBSP.NBioAPI.Export.EXPORT_DATA expData;
                    export.NBioBSPToFDx(this.CapturedFirs, out expData, NITGEN.SDK.NBioBSP.NBioAPI.Type.MINCONV_DATA_TYPE.INCITS_378);
                    this.gCaptured = true;
                    this.FingerOK = true;
                }
                else
                {
                    // Must run before the mismatch message is set, because ResetCaptures blanks
                    // lblResult.
                    this.ResetCaptures();
                    this.lblResult.Text = "Digitais não combinam. Re-capture.";
                    this.lblResult.ForeColor = Color.Red;
                    this.FingerOK = false;
                }
            }
            return this.gCaptured;
        }

        /// <summary>
        /// Expects INCITS 378 bytes. The SDK converts them into a handle meant for verification,
        /// and the FIR is then extracted from it in standard format into gBaseToCompare.
        /// </summary>
        private void setToCompare(byte[] template)
        {
            try
            {
                NITGEN.SDK.NBioBSP.NBioAPI.Type.HFIR toCompare;
                NITGEN.SDK.NBioBSP.NBioAPI.Export export = new NITGEN.SDK.NBioBSP.NBioAPI.Export(this.Device);
                export.FDxToNBioBSP(template, NITGEN.SDK.NBioBSP.NBioAPI.Type.MINCONV_DATA_TYPE.INCITS_378, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PURPOSE.VERIFY, out toCompare);
                this.Device.GetFIRFromHandle(toCompare, out this.gBaseToCompare, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_FORMAT.STANDARD);
            }
            catch (Exception ex)
            {
                this.gBaseToCompare = null;
                MessageBox.Show(ex.Message);
                MessageBox.Show(ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilt on every capture. The SDK window is hidden, the image goes to the picture box's
        /// window handle, and both callbacks get new delegates.
        /// </summary>
        private void SetDeviceOptions()
        {
            this.DeviceOptions.FingerWnd = (uint)this.ImageFinger.Handle.ToInt32();
            this.DeviceOptions.WindowStyle = (uint)NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_STYLE.INVISIBLE;
            this.DeviceOptions.CaptureCallBackInfo = new NITGEN.SDK.NBioBSP.NBioAPI.Type.CALLBACK_INFO_0();
            this.DeviceOptions.CaptureCallBackInfo.CallBackFunction = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_0(MyCaptureCallback);
            this.DeviceOptions.FinishCallBackInfo = new NITGEN.SDK.NBioBSP.NBioAPI.Type.CALLBACK_INFO_1();
            this.DeviceOptions.FinishCallBackInfo.CallBackFunction = new NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_1(MyFinishCallback);
        }

        /// <summary>
        /// Returns NONE for every progress notification and does nothing else.
        /// </summary>
        public uint MyCaptureCallback(ref NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_PARAM_0 cbParam0, IntPtr userParam)
        {
            return NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE;
        }

        /// <summary>
        /// Stops the blink timer in both outcomes and shows a success or failure message. It
        /// returns NONE to the SDK whatever the capture result.
        /// </summary>
        public uint MyFinishCallback(ref NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_CALLBACK_PARAM_1 cbParam1, IntPtr userParam)
        {
            this.lblStatus.Text = cbParam1.Result.ToString();
            if (cbParam1.Result == NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE)
            {
                this.lblStatus.Text = "Impressão capturada com sucesso.";
                this.bLink.Enabled = false;
            }
            else
            {
                this.lblStatus.Text = "Falha na captura";
                this.bLink.Enabled = false;
            }
            return NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE;
        }

        /// <summary>
        /// False when no reading has been taken; otherwise VerifyMatch compares the live reading
        /// with the converted template.
        /// </summary>
        public Boolean FingersMatch
        {
            get
            {
                if (this.CapturedFirs == null) { return false; }
                else
                {
                    bool matched = false;
                    NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD payload = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD();
                    this.Device.VerifyMatch(this.CapturedFirs, this.gBaseToCompare, out matched, payload);
                    return matched;
                }
            }
        }
    }
}
