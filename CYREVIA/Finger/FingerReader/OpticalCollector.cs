/*
 * Drives a fingerprint reader through the NBioBSP SDK to enroll one finger by reading it twice,
 * and shows progress on the supplied WinForms labels, picture box and blink timer.
 * OpenCommunication creates the device object and reports whether any reader is attached.
 * ResetCaptures then allocates the two capture slots. StartCapture fills slot 0, calls itself to
 * fill slot 1, and checks the pair with FingersMatch. When the readings match, the first one is
 * exported as an INCITS 378 template into CapturedData. The method registered as the finish
 * callback stops the timer when a capture ends.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CYREVIA.Finger.FingerReader
{
    public class OpticalCollector
    {
        /// <summary>
        /// Set only after both readings match, to the first reading's first template as INCITS 378
        /// bytes; the constructor sets it to null.
        /// </summary>
        public byte[] CapturedData { get; set; }

        /// <summary>
        /// Result of the latest StartCapture. Because it is a field, the value set by the nested
        /// second-reading call is what the outer call returns.
        /// </summary>
        private bool gCaptured;
        NITGEN.SDK.NBioBSP.NBioAPI Device;
        NITGEN.SDK.NBioBSP.NBioAPI.Type.WINDOW_OPTION DeviceOptions;
        /// <summary>
        /// Two slots: index 0 holds the first reading and index 1 the confirming one. A null
        /// element marks the slot still to fill, and the array itself is null until ResetCaptures
        /// allocates it.
        /// </summary>
        NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR[] CapturedFirs;

        private Label Status { get; set; }
        private Label Result { get; set; }
        private Label FirstFinger { get; set; }
        private Label SecondFinger { get; set; }
        private System.Windows.Forms.Timer bLink { get; set; }
        private System.Windows.Forms.PictureBox ImageFinger { get; set; }

        public OpticalCollector(Label pStatus, Label pResult, System.Windows.Forms.PictureBox pImageFinger, Label pFirstFinger, Label pSecondFinger, System.Windows.Forms.Timer pbLink)
        {
            this.Status = pStatus;
            this.Result = pResult;
            this.FirstFinger = pFirstFinger;
            this.SecondFinger = pSecondFinger;
            this.ImageFinger = pImageFinger;
            this.CapturedData = null;
            this.bLink = pbLink;
        }

        /// <summary>
        /// Must run before StartCapture or FingersMatch, which use Device and DeviceOptions.
        /// Returns false when enumeration reports zero readers, and exceptions reach the caller.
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
        /// Required before the first StartCapture, which indexes the array. Also called on a
        /// mismatch, so the next StartCapture begins again at slot 0.
        /// </summary>
        public void ResetCaptures()
        {
            this.CapturedFirs = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR[2];
        }

        /// <summary>
        /// Captures into the first empty slot and returns true only when this call, or the nested
        /// call it starts, leaves both slots holding matching readings. If both slots are already
        /// filled, the reading is taken but stored nowhere, and the call returns false.
        /// </summary>
        public bool StartCapture()
        {
            this.gCaptured = false;
            this.SetDeviceOptions();
            this.Result.Text = "";
            this.Status.Text = "Coloque o dedo no sensor";
            this.Status.Refresh();
            this.ImageFinger.Refresh();
            this.bLink.Enabled = true;
            // Picks the label to mark as waiting by the same first-null-slot rule used below to
            // store the reading.
            if (this.CapturedFirs[0] == null)
            {
                this.FirstFinger.Text = "Aguardando leitura...";
                this.FirstFinger.ForeColor = Color.Blue;
                this.FirstFinger.Refresh();
            }
            else if (this.CapturedFirs[1] == null)
            {
                this.SecondFinger.Text = "Aguardando leitura...";
                this.SecondFinger.ForeColor = Color.Blue;
                this.SecondFinger.Refresh();
            }
            // The reader is opened and closed around each single capture, so no device stays open
            // between calls.
            this.Device.OpenDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);
            NITGEN.SDK.NBioBSP.NBioAPI.Type.HFIR hFIR;
            this.Device.Capture(out hFIR, -1, this.DeviceOptions);
            this.Device.CloseDevice(NITGEN.SDK.NBioBSP.NBioAPI.Type.DEVICE_ID.AUTO);
            // A null handle means the capture failed. The slot stays empty, so calling
            // StartCapture again retries the same reading.
            if (hFIR == null)
            {
                this.Status.Text = "Falha na captura.";
                if (this.CapturedFirs[0] == null)
                {
                    this.FirstFinger.Text = "Não capturada.";
                    this.FirstFinger.Refresh();
                }
                else if (this.CapturedFirs[1] == null)
                {
                    this.SecondFinger.Text = "Não capturada.";
                    this.SecondFinger.Refresh();
                }
            }
            else
            {
                NITGEN.SDK.NBioBSP.NBioAPI.Export export = new NITGEN.SDK.NBioBSP.NBioAPI.Export(this.Device);
                NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR cFir;
                // Extracts the FIR from the handle in standard format so it can be stored in a
                // slot and compared later.
                this.Device.GetFIRFromHandle(hFIR, out cFir, NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_FORMAT.STANDARD);
                if (this.CapturedFirs[0] == null)
                {
                    this.FirstFinger.Text = "Capturada";
                    this.FirstFinger.ForeColor = Color.Green;
                    this.FirstFinger.Refresh();
                    this.CapturedFirs[0] = cFir;
                    MessageBox.Show("Primeira digital capturada. Coloque o dedo novamente.", "CYREVIA Norvorio", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Nested call for the confirming reading. Its return value is ignored because
                    // it sets gCaptured, which this outer call returns. Example: the outer call
                    // fills slot 0, the inner call fills slot 1 and matches, gCaptured becomes
                    // true, and the outer call returns true.
                    this.StartCapture();
                }
                else if (this.CapturedFirs[1] == null)
                {
                    this.SecondFinger.Text = "Capturada";
                    this.SecondFinger.ForeColor = Color.Green;
                    this.SecondFinger.Refresh();
                    this.CapturedFirs[1] = cFir;
                    // Compares slot 0 with slot 1 through the SDK's VerifyMatch.
                    if (this.FingersMatch)
                    {
                        this.Result.Text = "Digitais combinam.";
                        this.Result.ForeColor = Color.Green;
                        NITGEN.SDK.NBioBSP.NBioAPI.Export.EXPORT_DATA expData;
                        export.NBioBSPToFDx(this.CapturedFirs[0], out expData, NITGEN.SDK.NBioBSP.NBioAPI.Type.MINCONV_DATA_TYPE.INCITS_378);
                        // Only the first reading is exported; the second serves only to confirm
                        // it.
                        this.CapturedData = expData.FingerData[0].Template[0].Data;
                        this.gCaptured = true;
                    }
                    else
                    {
                        // Both slots are emptied, so the next StartCapture starts a fresh pair at
                        // slot 0.
                        this.ResetCaptures();
                        this.Result.Text = "Digitais não combinam. Re-capture.";
                        this.Result.ForeColor = Color.Red;
                    }
                }
            }
            return this.gCaptured;
        }

        /// <summary>
        /// Rebuilt on every capture. The SDK window is hidden and the finger image is drawn into
        /// the picture box's window handle, with new delegates for the capture and finish
        /// callbacks.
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
            this.Status.Text = cbParam1.Result.ToString();
            if (cbParam1.Result == NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE)
            {
                this.Status.Text = "Impressão capturada com sucesso.";
                this.bLink.Enabled = false;
            }
            else
            {
                this.Status.Text = "Falha na captura";
                this.bLink.Enabled = false;
            }
            return NITGEN.SDK.NBioBSP.NBioAPI.Error.NONE;
        }

        /// <summary>
        /// False while either slot is empty; otherwise the SDK decides whether both readings come
        /// from the same finger.
        /// </summary>
        public Boolean FingersMatch
        {
            get
            {
                if (this.CapturedFirs[0] == null || this.CapturedFirs[1] == null) { return false; }
                else
                {
                    bool matched = false;
                    NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD payload = new NITGEN.SDK.NBioBSP.NBioAPI.Type.FIR_PAYLOAD();
                    this.Device.VerifyMatch(this.CapturedFirs[0], this.CapturedFirs[1], out matched, payload);
                    return matched;
                }
            }
        }
    }
}
