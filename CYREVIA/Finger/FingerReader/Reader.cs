/*
 * Drives a swipe fingerprint reader through ThermicCollector in two modes: practice, which reads
 * raw images one after another and shows each as a thumbnail in tlpFingers, and capture, which
 * enrolls the finger chosen on the hand picture and writes the extracted template to finger.bin.
 * Each read runs on a worker thread held in gThreadRead, and results come back to the UI thread
 * through Invoke. The hidden txtHandler's window handle is given to Connect, and its TextChanged
 * handler turns the reader's status strings into lblInfo messages. gRunning, gFirst and the button
 * states are always set together by ControlsState_Practice or ControlsState_Capture. In wizard
 * mode the control starts with only the Practice tab, runs Practices swipes, switches to Capture
 * on Continue, and switches back when capture stops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using CYREVIA.Finger.FingerReader.Properties;

namespace CYREVIA.Finger.FingerReader
{
    public partial class Reader : UserControl
    {

        /// <summary>
        /// Default for Practices, and also the number of thumbnails per row in tlpFingers, matching
        /// its five 20% columns; CreateImage adds a row each time the thumbnail count reaches a
        /// multiple of it.
        /// </summary>
        private const int CONST_WizardPractices = 5;
        /// <summary>
        /// Raw image file that GetImage writes in ReadFinger_Practice and CreateImage reads back;
        /// it sits beside the executable.
        /// </summary>
        private readonly string CONST_ImagePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "image.data");
        /// <summary>
        /// Template written by ReadFinger_Capture. Init_Capture deletes it at every capture start,
        /// so after a failed enroll no template from an earlier run remains.
        /// </summary>
        private readonly string CONST_BinPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finger.bin");
        /// <summary>
        /// Size of the raw practice image. CreateImage reads exactly 148 × 214 = 31,672 bytes, one
        /// per pixel, and sizes each thumbnail to it.
        /// </summary>
        private readonly Size CONST_LowResImageSize = new Size(148, 214);

        /// <summary>
        /// Set true when a run starts. The first "FINGER CAPTURED, SWIPE AGAIN" status asks the
        /// user to start swiping and clears it; later ones report a captured print.
        /// </summary>
        private bool gFirst = true;
        /// <summary>
        /// True while a practice or capture run is flagged active. It gates status handling in
        /// txtHandler_TextChanged, finger clicks outside wizard mode, and whether StopThread aborts
        /// the worker.
        /// </summary>
        private bool gRunning;
        /// <summary>
        /// Tag of the last clicked finger marker, passed to EnrollUser. Markers on the right half
        /// of the picture carry tags 1 to 5, those on the left 6 to 10; -1 until a marker is
        /// clicked.
        /// </summary>
        private int gFingerToCapture = -1;
        /// <summary>
        /// Latest worker started by StartThread_Capture or StartThread_Practice; each start
        /// replaces the reference, so StopThread can reach only the newest one.
        /// </summary>
        private Thread gThreadRead;
        /// <summary>
        /// Number of practice images in the current wizard run, starting at 1; CreateImage compares
        /// it with Practices to decide whether to read again.
        /// </summary>
        private int gWizardPractices;

        /// <summary>
        /// Backing field of WizardMode; several methods read it directly instead of the property.
        /// </summary>
        private bool _WizardMode;

        /// <summary>
        /// Read only in Reader_Load for the tab setup, so changing it after load does not remove
        /// the Capture tab or hide Continue, though it still changes stop and practice behaviour.
        /// </summary>
        [Browsable(true), Category("Norvorio Settings"), DefaultValue(false)]
        public bool WizardMode { get => _WizardMode; set => _WizardMode = value; }

        /// <summary>
        /// True once a capture wrote the template file.
        /// </summary>
        [Browsable(true), Category("Norvorio Settings"), DefaultValue(false)]
        public bool ResultReadFinger { get; set; }

        /// <summary>
        /// Number of practice swipes in wizard mode.
        /// </summary>
        [Browsable(true), Category("Norvorio Settings"), DefaultValue(CONST_WizardPractices)]
        public int Practices { get; set; } = CONST_WizardPractices;

        public Reader()
        {
            InitializeComponent();
        }

        private void btnStart_Practice_Click(object sender, EventArgs e)
        {
            Init_Practice();
        }

        private void btnStop_Practice_Click(object sender, EventArgs e)
        {
            Stop_Practice();
        }

        private void btnStart_Capture_Click(object sender, EventArgs e)
        {
            Init_Capture();
        }

        private void btnStop_Capture_Click(object sender, EventArgs e)
        {
            Stop_Capture();

            // Stop_Capture has already switched back to the Practice tab in wizard mode; this
            // message stays visible because lblInfo sits on the control itself, outside tabMain.
            if (_WizardMode)
            {
                lblInfo.Text = "Captura cancelada.";
            }
        }

        /// <summary>
        /// Draws a red circle over each finger marker on the hand picture: filled and
        /// semi-transparent for the checked one, outlined for the rest. The markers themselves are
        /// hidden, so these circles are what the user sees and clicks.
        /// </summary>
        private void ptbHands_Paint(object sender, PaintEventArgs e)
        {
            // Circle diameter in pixels; the marker's top-left corner is the corner of the
            // circle's bounding box. ptbHands_MouseDown uses the same value for its hit test.
            var CONST_RadioButton_Size = 30;
            var redBrushAlpha = new SolidBrush(Color.FromArgb(100, Color.Red));
            Graphics gr = e.Graphics;
            gr.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Control ctl in tbpCapture.Controls)
            {
                if (ctl.GetType() == typeof(RadioButton))
                {
                    // Marker locations are relative to tbpCapture; converting through screen
                    // coordinates maps them into ptbHands' client space, where the drawing
                    // happens.
                    var radioTranslatedPoint = ptbHands.PointToClient(tbpCapture.PointToScreen(ctl.Location));
                    if (((RadioButton)ctl).Checked)
                    {
                        gr.FillEllipse(redBrushAlpha, radioTranslatedPoint.X,
                                      radioTranslatedPoint.Y,
                                      CONST_RadioButton_Size, CONST_RadioButton_Size);
                    }
                    else
                    {
                        gr.DrawEllipse(Pens.Red,
                            radioTranslatedPoint.X,
                            radioTranslatedPoint.Y,
                            CONST_RadioButton_Size,
                            CONST_RadioButton_Size);
                    }
                }
            }
            redBrushAlpha.Dispose();
        }

        /// <summary>
        /// Selects a finger by a click inside a marker's circle box, checking that marker and
        /// recording its tag for the next capture.
        /// </summary>
        private void ptbHands_MouseDown(object sender, MouseEventArgs e)
        {
            var CONST_RadioButton_Size = 30;
            // Outside wizard mode a click during a run is ignored, so the finger cannot change
            // mid-capture. In wizard mode clicks pass even with gRunning true, which
            // btnContinue_Click leaves set through ControlsState_Capture(true) while waiting for a
            // choice.
            if (!gRunning || WizardMode)
            {
                foreach (Control ctl in tbpCapture.Controls)
                {
                    if (ctl.GetType() == typeof(RadioButton))
                    {
                        // Same translation as ptbHands_Paint, so the hit test matches the drawn circle.
                        var radioTranslatedPoint = ptbHands.PointToClient(tbpCapture.PointToScreen(ctl.Location));
                        var radioRectangle = new RectangleF(radioTranslatedPoint.X, radioTranslatedPoint.Y, CONST_RadioButton_Size, CONST_RadioButton_Size);
                        if (radioRectangle.Contains(e.X, e.Y))
                        {
                            // A capture already running keeps Start disabled until it ends.
                            btnStart_Capture.Enabled = gThreadRead == null || !gThreadRead.IsAlive;
                            // Clicking the marker already checked changes nothing. Checking a new
                            // one unchecks the others, since all markers share tbpCapture as their
                            // radio group.
                            if (!((RadioButton)ctl).Checked)
                            {
                                ((RadioButton)ctl).Checked = !((RadioButton)ctl).Checked;
                                // Repaint so the filled circle moves to the newly checked marker.
                                ptbHands.Invalidate();
                                // The Tag string converts to an int; a marker tagged "7" sets
                                // gFingerToCapture to 7.
                                gFingerToCapture = Convert.ToInt32(((RadioButton)ctl).Tag);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In wizard mode the Capture tab is taken away until practice completes; otherwise
        /// Continue is hidden and both tabs stay.
        /// </summary>
        private void Reader_Load(object sender, EventArgs e)
        {
            if (WizardMode)
            {
                WizardModePrepare();
            }
            else
            {
                btnContinue.Visible = false;
                btnContinue.TabStop = false;
            }
        }

        /// <summary>
        /// Ends wizard practice: clears the thumbnails, trims tlpFingers back to one row, then
        /// shows only the Capture tab with Stop enabled and Start disabled until a finger is
        /// clicked.
        /// </summary>
        private void btnContinue_Click(object sender, EventArgs e)
        {
            gWizardPractices = 1;
            tlpFingers.Controls.Clear();
            // Removes row styles from the end down to index 1, keeping the single row from
            // InitializeComponent; with 3 rows it removes index 2, then index 1.
            for (int i = tlpFingers.RowStyles.Count; i > 1; i--)
            {
                tlpFingers.RowStyles.RemoveAt(i - 1);
            }
            ControlsState_Practice(false);
            // The Capture tab is added before the Practice tab is removed, so tabMain keeps at
            // least one page throughout the switch.
            tabMain.TabPages.Add(tbpCapture);
            tabMain.SelectedTab = tbpCapture;
            tabMain.TabPages.Remove(tbpPractice);
            ControlsState_Capture(true);
            lblInfo.Text = "Escolha o dedo que será analisado.";
        }

        /// <summary>
        /// Each status string the reader writes to txtHandler maps to a Portuguese lblInfo message,
        /// green for progress and red for failures. Text matching none leaves the message
        /// unchanged, and nothing happens at all while gRunning is false.
        /// </summary>
        private void txtHandler_TextChanged(object sender, EventArgs e)
        {
            const string EE_DetectingDevice = "DETECTING DEVICE";
            const string EE_EnrollStarted = "ENROLL STARTING";
            const string EE_EnrollComplete = "ENROLL COMPLETE, EXPORTING TEMPLATE";
            const string EE_EnrollFailed = "ERROR: ENROLL FAILED - BAD QUALITY";
            const string EE_Timeout = "ERROR: ENROLL FAILED - UNKNOWN";
            const string EE_SensorFailure = "ERROR: ENROLL FAILED - SENSOR FAILURE";
            const string EI_StartProcessing = "PROCESSING";
            const string EI_SWIPETooFast = "FINGER SWIPE TOO FAST";
            const string EI_SWIPETooSlow = "FINGER SWIPE TOO SLOW";
            const string EI_SWIPE_TOO_SMALL = "FINGER IMAGE TOO SMALL";
            const string EI_BAD_QUALITY_SWIPE_TRY_AGAIN = "FINGER IMAGE WITH POOR QUALITY TRY AGAIN";
            const string EI_BadQualityTryAgain = "BAD FINGERPRINT TRY AGAIN";
            const string EI_FingerCaptured = "FINGER CAPTURED, SWIPE AGAIN";
            const string VERIFY_FAIL = "ERROR: VERIFY PIN";

            if (gRunning)
            {
                if (txtHandler.Text == EE_DetectingDevice)
                {
                    lblInfo.Text = "Detectando dispositivo.";
                    lblInfo.ForeColor = Color.DarkGreen;
                }
                else if (txtHandler.Text == EE_EnrollStarted)
                {
                    lblInfo.Text = "Processo de Captura iniciado.";
                    lblInfo.ForeColor = Color.DarkGreen;
                }
                else if (txtHandler.Text == EE_EnrollComplete)
                {
                    lblInfo.Text = "Processo de Captura concluído com sucesso.";
                    lblInfo.ForeColor = Color.DarkGreen;
                }
                else if (txtHandler.Text == EE_EnrollFailed)
                {
                    lblInfo.Text = "Processo de Captura falhou. Qualidade da captura insuficiente.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EE_Timeout)
                {
                    lblInfo.Text = "Processo de Captura falhou. Qualidade da captura insuficiente (UK).";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EE_SensorFailure)
                {
                    lblInfo.Text = "Processo de Captura falhou. Problema no Sensor. (UK).";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_StartProcessing)
                {
                    lblInfo.Text = "Analisando Digital...";
                    lblInfo.ForeColor = Color.DarkGreen;
                }
                else if (txtHandler.Text == EI_SWIPETooFast)
                {
                    lblInfo.Text = "Velocidade de passagem muito rápida.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_SWIPETooSlow)
                {
                    lblInfo.Text = "Velocidade de passagem muito lenta.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_SWIPE_TOO_SMALL)
                {
                    lblInfo.Text = "Digital muito pequena, passe o dedo com mais pressão sobre o sensor.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_BAD_QUALITY_SWIPE_TRY_AGAIN)
                {
                    lblInfo.Text = "Digital com qualidade ruim, passe novamente.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_BadQualityTryAgain)
                {
                    lblInfo.Text = "Digital não adequada, passe novamente.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                else if (txtHandler.Text == EI_FingerCaptured)
                {
                    // ControlsState_Practice and ControlsState_Capture reset gFirst at each start,
                    // so only the first such status in a run shows the start prompt.
                    if (gFirst)
                    {
                        lblInfo.Text = "Inicie a passagem.";
                        gFirst = false;
                    }
                    else
                    {
                        lblInfo.Text = "Digital capturada, passe novamente.";
                    }
                    lblInfo.ForeColor = Color.DarkGreen;
                }
                else if (txtHandler.Text == VERIFY_FAIL)
                {
                    lblInfo.Text = "Processo de Captura falhou. PIN não autenticado.";
                    lblInfo.ForeColor = Color.DarkRed;
                }
                // Refresh paints the label immediately instead of waiting for the next paint
                // message.
                lblInfo.Refresh();
            }
        }

        private void StartThread_Capture()
        {
            // ReadFinger_Capture does one enroll and returns control to the UI through Invoke of
            // Stop_Capture.
            gThreadRead = new Thread(ReadFinger_Capture);
            gThreadRead.Start();
        }

        private void StartThread_Practice()
        {
            // ReadFinger_Practice reads one image only; CreateImage starts the next worker, so a
            // practice run is a chain of short threads rather than one loop.
            gThreadRead = new Thread(ReadFinger_Practice);
            gThreadRead.Start();
        }

        /// <summary>
        /// Both capture buttons end up disabled whichever the state, so capture can be started only
        /// after a finger click enables Start.
        /// </summary>
        private void ControlsState_Practice(bool pInitState)
        {
            gRunning = pInitState;
            btnStart_Practice.Enabled = !pInitState;
            btnStop_Practice.Enabled = pInitState;
            gFirst = pInitState;
            btnStart_Capture.Enabled = false;
            btnStop_Capture.Enabled = false;
        }

        /// <summary>
        /// Practice Start follows the reverse of the run state, while Practice Stop stays disabled.
        /// </summary>
        private void ControlsState_Capture(bool pInitState)
        {
            gRunning = pInitState;
            btnStart_Capture.Enabled = !pInitState;
            btnStop_Capture.Enabled = pInitState;
            gFirst = pInitState;
            btnStart_Practice.Enabled = !pInitState;
            btnStop_Practice.Enabled = false;
        }

        /// <summary>
        /// A failed connect rolls the capture state back. PIN problems only show a warning; the
        /// worker still starts afterwards.
        /// </summary>
        private void Init_Capture()
        {
            try
            {
                ControlsState_Capture(true);
                // File.Delete does nothing when the file is missing, so a first run does not throw
                // here.
                File.Delete(CONST_BinPath);
                ResultReadFinger = false;

                // Disconnect runs before Connect so a connection left from an earlier run is
                // closed first.
                ThermicCollector.Disconnect();
                var connResult = ThermicCollector.Connect(txtHandler.Handle);
                if (!connResult.StartsWith("SUCCESS"))
                {
                    MessageBox.Show(this, "Nao foi possivel conectar a leitora. Certifique-se que a leitora está conecta a porta serial (entre COM01 e COM06).", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    lblInfo.Text = "Não foi possivel conectar a leitora.";
                    lblInfo.ForeColor = Color.DarkRed;
                    ControlsState_Capture(false);
                }
                else
                {
                    var ret = ThermicCollector.VerifyPIN(string.Empty);
                    // A reply of 0x1404 leads to ResetModule and one more VerifyPIN with the same
                    // empty PIN; any reply other than 0x1404 or 0xF000 only shows a warning.
                    if (ret == 0x1404)
                    {
                        ThermicCollector.ResetModule();
                        if (ThermicCollector.VerifyPIN(string.Empty) != 0xF000)
                        {
                            MessageBox.Show(this, "Erro ao autenticar o PIN apos aplicar ResetModule. Erro Critico", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    else if (ret != 0xF000)
                    {
                        MessageBox.Show(this, "PIN Incorreto.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    StartThread_Capture(); //thread de captura
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The reset goes through ControlsState_Practice, which clears gRunning and
                // disables both capture buttons.
                ControlsState_Practice(false);
                lblInfo.Text = "Erro na operação.";
                lblInfo.ForeColor = Color.DarkRed;
            }
        }

        private void Init_Practice()
        {
            try
            {
                gWizardPractices = 1;
                // Unchecking every marker clears the selection shown on the hand picture before
                // practice begins.
                foreach (Control ctl in tbpCapture.Controls)
                {
                    if (ctl.GetType() == typeof(RadioButton))
                    {
                        ((RadioButton)ctl).Checked = false;
                    }
                }
                ptbHands.Invalidate();
                ControlsState_Practice(true);

                ThermicCollector.Disconnect();
                var connResult = ThermicCollector.Connect(txtHandler.Handle);
                if (!connResult.StartsWith("SUCCESS"))
                {
                    MessageBox.Show("Erro: Não foi possivel conectar a leitora.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    lblInfo.Text = "Não foi possivel conectar a leitora.";
                    lblInfo.ForeColor = Color.DarkRed;
                    ControlsState_Practice(false);
                }
                else
                {
                    var ret = ThermicCollector.VerifyPIN(string.Empty);
                    if (ret == 0x1404)
                    {
                        ThermicCollector.ResetModule();
                        if (ThermicCollector.VerifyPIN(string.Empty) != 0xF000)
                        {
                            MessageBox.Show(this, "Erro ao autenticar o PIN apos aplicar ResetModule. Erro Critico", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        }
                    }
                    else if (ret != 0xF000)
                    {
                        MessageBox.Show(this, "PIN Incorreto.", "Erro", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    StartThread_Practice(); //thread de captura
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Erro:\r\n" + ex.Message, "Erro", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ControlsState_Practice(false);
                lblInfo.Text = "Erro na operação.";
                lblInfo.ForeColor = Color.DarkRed;
            }
        }

        private void StopThread()
        {
            // Disconnect runs first, then the worker is aborted only while a run is flagged.
            // Dispose calls this too, so disposing the control ends an active read.
            ThermicCollector.Disconnect();
            if (gThreadRead != null && gRunning)
            {
                gThreadRead.Abort();
            }
        }

        /// <summary>
        /// Runs on the UI thread, from the Stop button or through Invoke at the end of every
        /// enroll, successful or not. In wizard mode it puts the Practice tab back and reapplies
        /// WizardModePrepare, which removes the Capture tab again.
        /// </summary>
        private void Stop_Capture()
        {
            StopThread();
            ControlsState_Capture(false);
            if (_WizardMode)
            {
                tabMain.TabPages.Add(tbpPractice);
                tabMain.SelectedTab = tbpPractice;
                WizardModePrepare();
            }
        }

        private void Stop_Practice()
        {
            StopThread();
            ControlsState_Practice(false);
        }

        private void ReadFinger_Capture()
        {
            FileStream file = null;
            byte[] template = null;
            // Runs on the worker thread. A result not starting with "ERROR" is handed to
            // ExtractTemplate, and those bytes replace any existing finger.bin because
            // FileMode.Create truncates.
            string enrollResult = ThermicCollector.EnrollUser(gFingerToCapture);

            if (!enrollResult.StartsWith("ERROR"))
            {
                template = ThermicCollector.ExtractTemplate(enrollResult);
                file = new FileStream(CONST_BinPath, FileMode.Create);
                file.Write(template, 0, template.Length);

                file.Close();
                ResultReadFinger = true;
            }

            // Stop_Capture touches controls, so it is marshalled to the UI thread; Invoke waits
            // until it has run.
            Invoke(new InvokeMethod_WithoutParameter(Stop_Capture));
        }

        private void ReadFinger_Practice()
        {
            // GetImage writes the raw image to CONST_ImagePath. CreateImage reads it on the UI
            // thread. On failure CreateImage adds nothing, starts no further read and ends the run.
            var imageResult = ThermicCollector.GetImage(CONST_ImagePath);
            if (!imageResult.StartsWith("ERROR"))
            {
                // The result flag goes to CreateImage on the UI thread, which either shows the new
                // image or ends the run.
                Invoke(new InvokeMethod(CreateImage), true);
            }
            else
            {
                Invoke(new InvokeMethod(CreateImage), false);
            }
        }

        /// <summary>
        /// Turns the raw file into a thumbnail in tlpFingers and decides whether another read
        /// follows.
        /// </summary>
        private void CreateImage(bool pSuccess)
        {
            if (pSuccess)
            {
                PictureBox ptbFingerPrint;

                FileStream theImage = new FileStream(CONST_ImagePath, FileMode.Open);
                byte[] ImageBuffer = new byte[CONST_LowResImageSize.Width * CONST_LowResImageSize.Height];
                // If the file holds fewer bytes than the buffer, the remainder stays zero and
                // shows as black through palette entry 0.
                theImage.Read(ImageBuffer, 0, ImageBuffer.Length);
                theImage.Close();

                // 148 is a multiple of 4, so rows carry no padding and the one-byte-per-pixel
                // buffer copies in as a single block.
                Bitmap newImageResult = new Bitmap(CONST_LowResImageSize.Width, CONST_LowResImageSize.Height, CONST_LowResImageSize.Width, PixelFormat.Format8bppIndexed, IntPtr.Zero);
                Rectangle bmpSize = new Rectangle(0, 0, newImageResult.Width, newImageResult.Height);
                BitmapData bmpData = newImageResult.LockBits(bmpSize, ImageLockMode.ReadWrite, newImageResult.PixelFormat);
                IntPtr ptr = bmpData.Scan0;
                // Bytes go in row order: index 148 becomes the first pixel of the second row.
                Marshal.Copy(ImageBuffer, 0, ptr, ImageBuffer.Length);
                newImageResult.UnlockBits(bmpData);
                // A grey palette, so each byte shows as the sensor's grey level.
                ColorPalette palette = newImageResult.Palette;
                for (int i = 0; i < 256; i++) palette.Entries[i] = Color.FromArgb(i, i, i);
                newImageResult.Palette = palette;
                // Make a new Bitmap with requested format

                Bitmap tempBmp = new Bitmap(CONST_LowResImageSize.Width, CONST_LowResImageSize.Height);
                // Standard luminance weights: every output channel becomes 0.3R + 0.59G + 0.11B of
                // the palette color, so a grey entry keeps its level. For example, (255, 0, 0)
                // would give about 76 in each channel.
                float[][] ptsArray = {
                    new float[] {0.3f, 0.3f, 0.3f, 0, 0},
                    new float[] {0.59f, 0.59f, 0.59f, 0, 0},
                    new float[] {0.11f, 0.11f, 0.11f, 0, 0},
                    new float[] {0, 0, 0, 1, 0},
                    new float[] {0, 0, 0, 0, 1}
                };
                ColorMatrix clrMatrix = new ColorMatrix(ptsArray);
                ImageAttributes imgAttributes = new ImageAttributes();
                imgAttributes.SetColorMatrix(clrMatrix);

                // Draw source image to the new Bitmap using the new PixelFormat.
                using (Graphics graphics = Graphics.FromImage(tempBmp)) graphics.DrawImage(
                    newImageResult,
                    bmpSize,
                    0,
                    0,
                    CONST_LowResImageSize.Width,
                    CONST_LowResImageSize.Height,
                    GraphicsUnit.Pixel,
                    imgAttributes);
                newImageResult.Dispose();
                imgAttributes.Dispose();

                ptbFingerPrint = new PictureBox
                {
                    Size = CONST_LowResImageSize,
                    Image = tempBmp
                };
                // A new percent row is added every CONST_WizardPractices thumbnails, not every
                // Practices; adding the sixth image, when the count is 5, adds the second row.
                if ((tlpFingers.Controls.Count > 0) && (tlpFingers.Controls.Count % CONST_WizardPractices == 0))
                {
                    tlpFingers.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
                }
                tlpFingers.Controls.Add(ptbFingerPrint);
                tlpFingers.Refresh();
                // Scrolls to the bottom so the newest row stays in view.
                pnlBackground.VerticalScroll.Value = pnlBackground.VerticalScroll.Maximum;

                // Outside wizard mode practice repeats until Stop is pressed. In wizard mode it
                // stops after Practices images and shows Continue, leaving gRunning true.
                if (!_WizardMode)
                {
                    StartThread_Practice(); //thread de captura
                }
                else if (gWizardPractices < Practices)
                {
                    gWizardPractices++;
                    StartThread_Practice(); //thread de captura
                }
                else
                {
                    lblInfo.Text = "Treino completo.";
                    btnContinue.Visible = true;
                }
            }
            else
            {
                // A failed read ends the run and re-enables Practice Start.
                ControlsState_Practice(false);
            }
        }

        /// <summary>
        ///  Alterar o Status/Visibilidade dos controles conforme configuração do Wizard
        /// </summary>
        private void WizardModePrepare()
        {
            // Wizard starting view: Capture tab removed, Practice Stop hidden, and Continue hidden
            // until CreateImage reaches Practices images.
            tabMain.TabPages.Remove(tbpCapture);
            btnStop_Capture.Enabled = false;
            btnStop_Practice.Visible = false;
            btnContinue.Visible = false;
        }


    }
}
