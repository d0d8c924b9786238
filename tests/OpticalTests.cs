/*
 * Tests OpticalCollector, OpticalMatcher and the FingerMatcher web control, which read the optical
 * reader's sample through the NBIOBSP_SAMPLE variable. The constructor shows one form holding the
 * labels, picture box and timer that the reader classes are given, and it points the variable at
 * finger1.fir. Individual tests switch the variable to finger2.fir to make a reading differ.
 * Dispose clears the variable and disposes the form. Results are checked on the result label's
 * text, the captured bytes and the match flags.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CYREVIA.Finger.FingerReader;
using CYREVIA.Mercury.WebInterface.ActiveX.Finger;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// The optical reader jobs and the web-page FingerMatcher on the NBioBSP stand-in.
    /// </summary>
    public class OpticalTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test output directory, then into stubs/NBioBSP.
        /// </summary>
        private static readonly string gStubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/NBioBSP"));
        private readonly string gFinger1 = Path.Combine(gStubs, "finger1.fir");
        private readonly string gFinger2 = Path.Combine(gStubs, "finger2.fir");
        private readonly Form gForm = new Form();
        private readonly Label gStatus = new Label(), gResult = new Label(), gFirst = new Label(), gSecond = new Label();
        private readonly PictureBox gImage = new PictureBox();
        private readonly Timer gBlink = new Timer();

        public OpticalTests()
        {
            gForm.Controls.AddRange(new Control[] { gStatus, gResult, gFirst, gSecond, gImage });
            // The form is shown so that its controls exist on screen while the reader classes
            // update them.
            gForm.Show();
            Environment.SetEnvironmentVariable("NBIOBSP_SAMPLE", gFinger1);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("NBIOBSP_SAMPLE", null);
            gForm.Dispose();
        }

        [Fact]
        public void CollectorKeepsTheFirstReadingOnlyWhenBothMatch()
        {
            var _Collector = new OpticalCollector(gStatus, gResult, gImage, gFirst, gSecond, gBlink);
            Assert.True(_Collector.OpenCommunication());
            // Captures are reset first. StartCapture then returns true only when its readings
            // match, and it keeps the sample as CapturedData.
            _Collector.ResetCaptures();
            Ui.OnModal(f => f.Close());
            Assert.True(_Collector.StartCapture());
            Assert.Equal("Digitais combinam.", gResult.Text);
            Assert.Equal(File.ReadAllBytes(gFinger1), _Collector.CapturedData);

            var _Other = new OpticalCollector(gStatus, gResult, gImage, gFirst, gSecond, gBlink);
            _Other.OpenCommunication();
            _Other.ResetCaptures();
            // Switching the sample inside the callback makes the readings after it come from
            // finger2. StartCapture then returns false, CapturedData stays null and FingersMatch
            // is false.
            Ui.OnModal(f => { Environment.SetEnvironmentVariable("NBIOBSP_SAMPLE", gFinger2); f.Close(); });
            Assert.False(_Other.StartCapture());
            Assert.Equal("Digitais não combinam. Re-capture.", gResult.Text);
            Assert.Null(_Other.CapturedData);
            Assert.False(_Other.FingersMatch);
        }

        [Fact]
        public void NoReaderWithoutASample()
        {
            Environment.SetEnvironmentVariable("NBIOBSP_SAMPLE", null);
            // Without a sample neither reader class can open communication. The FingerMatcher
            // control, once shown, reports no reader and disables its confirm button.
            Assert.False(new OpticalCollector(gStatus, gResult, gImage, gFirst, gSecond, gBlink).OpenCommunication());
            Assert.False(new OpticalMatcher(gStatus, gResult, gImage, gFirst, gBlink).OpenCommunication());
            using (var _Page = new Form())
            {
                var _Matcher = new FingerMatcher();
                _Page.Controls.Add(_Matcher);
                _Page.Show();
                Assert.Equal("Leitor não conectado", Ui.Get<Label>(_Matcher, "lblStatus").Text);
                Assert.False(Ui.Get<Button>(_Matcher, "btn_Confirm").Enabled);
            }
        }

        [Fact]
        public void MatcherAcceptsOnlyTheStoredFinger()
        {
            var _Matcher = new OpticalMatcher(gStatus, gResult, gImage, gFirst, gBlink);
            Assert.True(_Matcher.OpenCommunication());
            // The stored finger is compared with the sample, which is still finger1. A match sets
            // FingerOK, while storing finger2 gives false and the re-capture message.
            _Matcher.FingerToCompare = File.ReadAllBytes(gFinger1);
            Assert.True(_Matcher.StartCapture());
            Assert.True(_Matcher.FingerOK);
            _Matcher.FingerToCompare = File.ReadAllBytes(gFinger2);
            Assert.False(_Matcher.StartCapture());
            Assert.False(_Matcher.FingerOK);
            Assert.Equal("Digitais não combinam. Re-capture.", gResult.Text);
        }

        [Fact]
        public void FingerMatcherGivesTheCaptureInValorOnlyOnAMatch()
        {
            using (var _Page = new Form())
            {
                var _Matcher = new FingerMatcher();
                _Page.Controls.Add(_Matcher);
                _Page.Show();
                // The stored finger is given as Base64. On a match, Valor returns the captured
                // sample as Base64; on a mismatch it is the empty string, and the result text
                // lacks OpticalMatcher's "Re-capture." ending.
                _Matcher.Base_Value_ToCompare = Convert.ToBase64String(File.ReadAllBytes(gFinger1));
                Ui.Click(_Matcher, "btn_Confirm_Click");
                Assert.Equal("Digitais combinam.", Ui.Get<Label>(_Matcher, "lblResult").Text);
                Assert.True(_Matcher.FingersMatch);
                Assert.Equal(Convert.ToBase64String(File.ReadAllBytes(gFinger1)), _Matcher.Valor);

                Environment.SetEnvironmentVariable("NBIOBSP_SAMPLE", gFinger2);
                Ui.Click(_Matcher, "btn_Confirm_Click");
                Assert.Equal("Digitais não combinam.", Ui.Get<Label>(_Matcher, "lblResult").Text);
                Assert.Equal("", _Matcher.Valor);
            }
        }
    }
}
