/*
 * Tests the fingerprint collector calls and the training wizard against a reading file whose path
 * is passed through the THERMIC_READING environment variable. xUnit builds a new instance per
 * test, so each test starts with a seed-7 reading and the variable set. Dispose clears the
 * variable and deletes the reading and the finger.bin file the wizard test reads. Tests rewrite or
 * delete the reading, or clear the variable, midway to drive the mismatch and failure paths, and
 * reach private controls and handlers through Ui.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CYREVIA.Finger.Collector;
using CYREVIA.Finger.FingerReader;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// ThermicCollector and the training wizard on the thermic module stand-in.
    /// </summary>
    public class ThermicTests : IDisposable
    {
        private readonly string gReading = Path.GetTempFileName();
        private readonly string gFingerFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "finger.bin");

        public ThermicTests()
        {
            Reading(7);
            Environment.SetEnvironmentVariable("THERMIC_READING", gReading);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("THERMIC_READING", null);
            File.Delete(gReading);
            File.Delete(gFingerFile);
        }

        /// <summary>
        /// Writes a 148 x 214 reading of ridges whose spacing depends on the seed.
        /// </summary>
        private void Reading(int pSeed)
        {
            // Byte i sits at column i % 148 and row i / 148 and gets 128 + 100·sin((column + row)
            // / seed), so values stay within 28..228 and stripes run diagonally, closer together
            // for a smaller seed. For seed 7 at column 10, row 20: sin(30 / 7) ≈ -0.910, giving
            // about 36.96, which the byte cast truncates to 36.
            File.WriteAllBytes(gReading, Enumerable.Range(0, 148 * 214).Select(i => (byte)(128 + 100 * Math.Sin((i % 148 + i / 148) / (double)pSeed))).ToArray());
        }

        [Fact]
        public void EnrollGivesATemplateThatVerifiesOnlyTheSameReading()
        {
            Assert.StartsWith("SUCCESS", ThermicCollector.Connect(IntPtr.Zero));
            Assert.Equal(0xF000, ThermicCollector.VerifyPIN(string.Empty));
            byte[] _Template = ThermicCollector.ExtractTemplate(ThermicCollector.EnrollUser((int)ThermicCollector.Finger.RIGHT_INDEX));
            Assert.Equal(192, _Template.Length);
            Assert.StartsWith("SUCCESS", ThermicCollector.VerifyUser(_Template, 2));
            // Seed 3 changes the ridge spacing, so the template enrolled from the seed-7 reading
            // must no longer verify.
            Reading(3);
            Assert.StartsWith("ERROR", ThermicCollector.VerifyUser(_Template, 2));
            // Finger code 11 is expected to fail, while 10 is accepted in the wizard test.
            Assert.StartsWith("ERROR", ThermicCollector.EnrollUser(11));
            ThermicCollector.Disconnect();
        }

        [Fact]
        public void WithoutAReadingThereIsNoDevice()
        {
            // Clearing the variable set by the constructor makes each of the three collector calls
            // below report an error.
            Environment.SetEnvironmentVariable("THERMIC_READING", null);
            Assert.StartsWith("ERROR", ThermicCollector.Connect(IntPtr.Zero));
            Assert.StartsWith("ERROR", ThermicCollector.GetImage(Path.GetTempFileName()));
            Assert.StartsWith("ERROR", ThermicCollector.EnrollUser(1));
        }

        [Fact]
        public void WizardPracticesThenCapturesTheChosenFinger()
        {
            using (var _Dialog = new UserFingerReader { gNumberPractices = 2 })
            {
                _Dialog.Show();
                var _Reader = Ui.Get<Reader>(_Dialog, "readerTraining1");
                var _Tabs = Ui.Get<TabControl>(_Reader, "tabMain");
                Assert.Equal(new[] { "Treino" }, _Tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray());

                Ui.Click(_Reader, "btnStart_Practice_Click");
                // Waiting also for the read thread to finish keeps the image count from racing the
                // background capture.
                Ui.Until(() => Ui.Get<Button>(_Reader, "btnContinue").Visible && !Ui.Get<System.Threading.Thread>(_Reader, "gThreadRead").IsAlive);
                var _Images = Ui.Get<TableLayoutPanel>(_Reader, "tlpFingers").Controls;
                Assert.Equal(2, _Images.Count);
                Assert.Equal("Treino completo.", Ui.Get<Label>(_Reader, "lblInfo").Text);
                // The image shows the sensor's grey levels.
                Assert.InRange(((System.Drawing.Bitmap)((PictureBox)_Images[0]).Image).GetPixel(10, 20).R - File.ReadAllBytes(gReading)[20 * 148 + 10], -1, 1);

                Ui.Click(_Reader, "btnContinue_Click");
                Assert.Equal(new[] { "Captura" }, _Tabs.TabPages.Cast<TabPage>().Select(t => t.Text).ToArray());
                // A click inside the left edge of the circle drawn over the hands picture.
                var _Hands = Ui.Get<PictureBox>(_Reader, "ptbHands");
                var _Page = Ui.Get<TabPage>(_Reader, "tbpCapture");
                // The radio button's location is relative to the capture page, so it goes through
                // screen coordinates to reach the picture box's client space.
                var _Circle = _Hands.PointToClient(_Page.PointToScreen(Ui.Get<RadioButton>(_Reader, "radioButton4").Location));
                Ui.Call(_Reader, "ptbHands_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, _Circle.X + 2, _Circle.Y + 15, 0));
                Assert.True(Ui.Get<Button>(_Reader, "btnStart_Capture").Enabled);

                Ui.Click(_Reader, "btnStart_Capture_Click");
                // Another finger picked while the capture runs does not enable a second start.
                _Circle = _Hands.PointToClient(_Page.PointToScreen(Ui.Get<RadioButton>(_Reader, "radioButton3").Location));
                Ui.Call(_Reader, "ptbHands_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, _Circle.X + 15, _Circle.Y + 15, 0));
                Assert.False(Ui.Get<Button>(_Reader, "btnStart_Capture").Enabled);
                // The wizard signals completion through ResultReadFinger, after which finger.bin
                // is read.
                Ui.Until(() => _Dialog.ResultReadFinger);
                // With the reading unchanged, enrolling finger 10 again must give the same bytes
                // the wizard saved.
                Assert.Equal(ThermicCollector.ExtractTemplate(ThermicCollector.EnrollUser(10)), File.ReadAllBytes(gFingerFile));
            }
        }

        [Fact]
        public void WizardPracticeReadErrorEndsTheRun()
        {
            using (var _Dialog = new UserFingerReader())
            {
                _Dialog.Show();
                var _Reader = Ui.Get<Reader>(_Dialog, "readerTraining1");
                Ui.Click(_Reader, "btnStart_Practice_Click");
                // Deleting the reading after the practice has started makes a later read fail; the
                // shorter ten-second wait expects the start button to come back enabled.
                File.Delete(gReading);
                Ui.Until(() => Ui.Get<Button>(_Reader, "btnStart_Practice").Enabled, 10);
                Assert.Empty(Ui.Get<TableLayoutPanel>(_Reader, "tlpFingers").Controls);
            }
        }

        [Fact]
        public void WizardWithoutAReadingSaysTheReaderIsNotConnected()
        {
            Environment.SetEnvironmentVariable("THERMIC_READING", null);
            using (var _Dialog = new UserFingerReader())
            {
                _Dialog.Show();
                var _Reader = Ui.Get<Reader>(_Dialog, "readerTraining1");
                // The click below opens a modal message box that blocks until closed, so the
                // closing timer has to be set up first; its ticks run inside the modal loop.
                Ui.OnModal(f => f.Close());
                Ui.Click(_Reader, "btnStart_Practice_Click");
                Assert.Equal("Não foi possivel conectar a leitora.", Ui.Get<Label>(_Reader, "lblInfo").Text);
                Assert.True(Ui.Get<Button>(_Reader, "btnStart_Practice").Enabled);
                Assert.False(_Dialog.ResultReadFinger);
            }
        }
    }
}
