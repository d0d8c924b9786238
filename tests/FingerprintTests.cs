/*
 * Exercises the galnerix.Fingerprint wrapper across images, capture, extraction, enrolment,
 * matching, and template and image records, using the sample bitmaps in stubs/id3. Each test gets
 * fresh copies of three images. The tests treat finger1 and finger1b as one finger and finger2 as
 * another. Dispose releases the images and clears the scanner variable. Failures are checked
 * through the FingerError code carried by FingerException, which ErrorOf returns.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using CYREVIA.Finger.Collector;
using galnerix.Fingerprint;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// galnerix.Fingerprint on the id3Finger stand-in, with the sample fingers of stubs/id3.
    /// </summary>
    public class FingerprintTests : IDisposable
    {
        /// <summary>
        /// Four levels up from the test output directory, then into stubs/id3.
        /// </summary>
        private static readonly string gStubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/id3"));
        private readonly FingerImage gFinger1 = FingerImage.FromFile(Path.Combine(gStubs, "finger1.bmp"));
        /// <summary>
        /// finger1b is opened with its format given explicitly, while the other two leave FromFile
        /// to work it out.
        /// </summary>
        private readonly FingerImage gFinger1b = FingerImage.FromFile(Path.Combine(gStubs, "finger1b.bmp"), FingerImageFormat.BMP);
        private readonly FingerImage gFinger2 = FingerImage.FromFile(Path.Combine(gStubs, "finger2.bmp"));

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ID3_SCANNER_IMAGE", null);
            gFinger1.Dispose();
            gFinger1b.Dispose();
            gFinger2.Dispose();
        }

        private static FingerError ErrorOf(Action pAction)
        {
            // Assert.Throws fails the test unless exactly a FingerException is thrown, and only
            // its error code is returned for comparison.
            return Assert.Throws<FingerException>(pAction).ErrorCode;
        }

        [Fact]
        public void LicenceIsRefusedAndThermicCaptureFailsBehindIt()
        {
            // Both licence constructors, with and without a path, fail with LicenseNotFound.
            Assert.Equal(FingerError.LicenseNotFound, ErrorOf(() => new FingerLicense()));
            Assert.Equal(FingerError.LicenseNotFound, ErrorOf(() => new FingerLicense("/tmp/licence.lic")));
            // Touching the static member runs the type initializer, which fails for lack of a
            // licence. .NET wraps that failure in TypeInitializationException, with the
            // FingerException as its inner exception.
            var _Error = Assert.Throws<TypeInitializationException>(() => ThermicISOFingerCapture.FingerCapture);
            Assert.Equal(FingerError.LicenseNotFound, Assert.IsType<FingerException>(_Error.InnerException).ErrorCode);
        }

        [Fact]
        public void ScannerCaptureRaisesTheImage()
        {
            // The scanner presents the image named by this variable.
            Environment.SetEnvironmentVariable("ID3_SCANNER_IMAGE", Path.Combine(gStubs, "finger1.bmp"));
            using (var _Capture = new FingerCapture(true))
            {
                FingerCaptureEventArgs _Event = null;
                int _Pixels = 0;
                // The handler keeps the last event and the sum of its pixel bytes, which is a
                // cheap check that the captured image is finger1.
                _Capture.StatusChanged += (s, e) => { _Event = e; _Pixels = e.Image.Pixels.Sum(p => p); };
                Assert.Equal(1, _Capture.DeviceCount);
                Assert.Equal("Virtual Scanner", _Capture.Scanners[0].Name);
                // Start raises StatusChanged before it returns, as the assertions below read
                // _Event right away, and capture stays active until Stop.
                _Capture.Start();
                Assert.Equal(FingerCaptureStatus.ImageCaptured, _Event.Status);
                Assert.Equal(gFinger1.Pixels.Sum(p => p), _Pixels);
                Assert.True(_Capture.IsCapturing);
                _Capture.Stop();
                Assert.Equal(FingerCaptureStatus.Stopped, _Capture.Status);

                // Once the variable is cleared, the scanner list comes back empty and Start
                // throws.
                Environment.SetEnvironmentVariable("ID3_SCANNER_IMAGE", null);
                Assert.Equal(0, _Capture.DeviceCount);
                Assert.Empty(_Capture.Scanners);
                Assert.Throws<FingerException>(() => _Capture.Start());
            }
        }

        [Fact]
        public void ImagesRoundTripThroughFilesBuffersAndBitmaps()
        {
            string _File = Path.GetTempFileName();
            // FromRawBuffer takes one byte per pixel plus width and height. The resolution set
            // here has to survive a save to BMP and a reload.
            var _Raw = FingerImage.FromRawBuffer(gFinger2.Pixels, gFinger2.Width, gFinger2.Height);
            _Raw.HorizontalResolution = 1000;
            _Raw.Save(FingerImageFormat.BMP, _File);
            using (var _Loaded = FingerImage.FromFile(_File))
            {
                Assert.Equal(gFinger2.Pixels, _Loaded.Pixels);
                Assert.Equal(1000, _Loaded.HorizontalResolution);
            }
            byte[] _Bmp = gFinger1.ToBuffer(FingerImageFormat.BMP);
            // The BMP written from finger1 is as long as the file it was loaded from, and
            // FromBuffer recognises it when the format is given as Unknown.
            Assert.Equal(File.ReadAllBytes(Path.Combine(gStubs, "finger1.bmp")).Length, _Bmp.Length);
            Assert.Equal(gFinger1.Pixels, FingerImage.FromBuffer(_Bmp, FingerImageFormat.Unknown).Pixels);
            Assert.Equal(gFinger1.Pixels, ((FingerImage)gFinger1.Clone()).Pixels);
            using (Bitmap _Bitmap = gFinger1.ToBitmap())
            {
                Assert.Equal(gFinger1.Pixels, FingerImage.FromBitmap(_Bitmap).Pixels);
            }
            // A colour bitmap whose rows are padded to the stride.
            using (var _Colour = new Bitmap(101, 3, System.Drawing.Imaging.PixelFormat.Format24bppRgb))
            {
                // Pixel i goes to x = i % 101, y = i / 101, with red, green and blue all equal to
                // i % 101, so i = 150 lands at (49, 1) with value 49. Each row is 303 bytes padded
                // to a 304-byte stride. The expected 303 pixels, 0 to 100 three times, show that
                // the padding byte is skipped.
                for (int i = 0; i < 303; i++) _Colour.SetPixel(i % 101, i / 101, Color.FromArgb(i % 101, i % 101, i % 101));
                Assert.Equal(Enumerable.Range(0, 303).Select(i => (byte)(i % 101)).ToArray(), FingerImage.FromBitmap(_Colour).Pixels);
            }
            // A clone keeps the scanner details that it was never asked for.
            gFinger1.ScannerInfo = new FingerScannerInfo { TypeID = 5 };
            Assert.Equal(5, ((FingerImage)((FingerImage)gFinger1.Clone()).Clone()).ScannerInfo.TypeID);
            // PNG cannot be written, and three arbitrary bytes are not recognised as any image.
            Assert.Equal(FingerError.InvalidFormat, ErrorOf(() => gFinger1.ToBuffer(FingerImageFormat.PNG)));
            Assert.Equal(FingerError.InvalidFormat, ErrorOf(() => FingerImage.FromBuffer(new byte[] { 1, 2, 3 }, FingerImageFormat.Unknown)));
            _Raw.Dispose();
            // Using the image after Dispose throws ObjectDisposedException.
            Assert.Throws<ObjectDisposedException>(() => _Raw.ToBuffer(FingerImageFormat.BMP));
            File.Delete(_File);
        }

        [Fact]
        public void ExtractionAndQualityComeFromThePixels()
        {
            using (var _Extract = new FingerExtract())
            {
                // A FingerExtract and the image's own CreateTemplate give the same minutiae, while
                // a different finger gives different ones.
                var _Template = _Extract.CreateTemplate(gFinger1);
                Assert.True(_Template.MinutiaCount > 0);
                Assert.Equal(_Template.Minutiae, gFinger1.CreateTemplate().Minutiae);
                Assert.NotEqual(_Template.Minutiae, gFinger2.CreateTemplate().Minutiae);
            }
            // A 100 by 100 image of the single grey level 200 rates Low and yields no minutiae.
            var _Flat = FingerImage.FromRawBuffer(Enumerable.Repeat((byte)200, 100 * 100).ToArray(), 100, 100);
            Assert.Equal(FingerImageQuality.Low, _Flat.ComputeNFIQ());
            Assert.Equal(0, _Flat.CreateTemplate().MinutiaCount);
            Assert.True(gFinger1.ComputeNFIQ() > FingerImageQuality.Low);
        }

        [Fact]
        public void EnrolmentPoolsUpToTenImpressions()
        {
            using (var _Enroll = new FingerEnroll())
            {
                // Ten impressions fill the enrolment. An eleventh, whether image or template,
                // fails with RecordFormatLimitation and leaves the count at 10.
                for (int i = 0; i < 10; i++) _Enroll.AddImage(gFinger1);
                Assert.Equal(FingerError.RecordFormatLimitation, ErrorOf(() => _Enroll.AddImage(gFinger1)));
                Assert.Equal(FingerError.RecordFormatLimitation, ErrorOf(() => _Enroll.AddTemplate(gFinger1.CreateTemplate())));
                Assert.Equal(10, _Enroll.ImpressionCount);
                // All ten impressions are the same image, so the pooled Quality equals that
                // image's NFIQ as an int.
                Assert.Equal((int)gFinger1.ComputeNFIQ(), _Enroll.Quality);
                Assert.Equal(10, _Enroll.Templates.Count);
                Assert.Equal(10, _Enroll.Images.Count);
                // The argument sets how many entries go into the record: 3 templates here and 4
                // images below.
                Assert.Equal(3, _Enroll.GetTemplateRecord(3).TemplateCount);
                Assert.Equal(4, _Enroll.GetImageRecord(4).ImageCount);
            }
        }

        [Fact]
        public void SameFingerScoresAboveAnotherAndVerifiesItsBestView()
        {
            var _Candidate = gFinger1.CreateTemplate();
            // The constructor argument becomes MaximumRotation, read back below.
            using (var _Match = new FingerMatch(90))
            using (var _Record = new FingerTemplateRecord())
            {
                _Match.AcceptanceLevel = FingerMatchAcceptanceLevel.FMR_10000;
                Assert.Equal(FingerMatchAcceptanceLevel.FMR_10000, _Match.AcceptanceLevel);
                Assert.Equal(90, _Match.MaximumRotation);
                // The same finger scores above another one. If it doesn't, the message shows both
                // scores.
                int _Same = _Match.Compare(_Candidate, gFinger1b.CreateTemplate());
                int _Other = _Candidate.CompareTo(gFinger2.CreateTemplate());
                Assert.True(_Same > _Other, _Same + " <= " + _Other);

                // Against a record holding only finger2 the decision is NonMatch. Once finger1b is
                // added at index 1 it becomes Match, BestViewIndex points to that template, and
                // its score equals the pairwise _Same.
                _Record.AddTemplate(gFinger2.CreateTemplate());
                Assert.Equal(FingerMatchDecision.NonMatch, _Match.Verify(_Candidate, _Record));
                _Record.AddTemplate(gFinger1b.CreateTemplate());
                Assert.Equal(FingerMatchDecision.Match, _Match.Verify(_Candidate, _Record));
                Assert.Equal(1, _Match.VerificationDetails.BestViewIndex);
                Assert.Equal(_Same, _Match.VerificationDetails.Score);
            }
        }

        [Fact]
        public void TemplatesRoundTripInEachFormat()
        {
            var _Template = gFinger1.CreateTemplate();
            _Template.Position = FingerPosition.RightIndex;
            _Template.ScannerInfo = new FingerScannerInfo { TypeID = 5 };
            Assert.Equal(5, ((FingerTemplate)((FingerTemplate)_Template.Clone()).Clone()).ScannerInfo.TypeID);
            // The ISO buffer reads back with the same minutiae and finger position, but an INCITS
            // 378 buffer read as ISO fails.
            byte[] _Iso = _Template.ToBuffer(FingerTemplateFormat.Iso19794);
            var _Copy = FingerTemplate.FromBuffer(_Iso, (uint)_Iso.Length, FingerTemplateFormat.Iso19794);
            Assert.Equal(_Template.Minutiae, _Copy.Minutiae);
            Assert.Equal(FingerPosition.RightIndex, _Copy.Position);
            byte[] _Incits = _Template.ToBuffer(FingerTemplateFormat.Incits378);
            Assert.Equal(FingerError.InvalidFormat, ErrorOf(() => FingerTemplate.FromBuffer(_Incits, (uint)_Incits.Length, FingerTemplateFormat.Iso19794)));

            // The compact card form keeps five minutiae in 15 bytes, 3 per minutia. X comes back
            // rounded down to even, so an X of 37 returns as 36.
            byte[] _Card = _Template.ToIso19794CompactCard(5);
            Assert.Equal(15, _Card.Length);
            var _FromCard = FingerTemplate.FromBuffer(_Card, (uint)_Card.Length, FingerTemplateFormat.Iso19794CompactCard);
            Assert.Equal(_Template.Minutiae.Take(5).Select(m => m.X / 2 * 2), _FromCard.Minutiae.Select(m => m.X));

            string _File = Path.GetTempFileName();
            // Saved as INCITS 378-2009, the file is read back by FromFile without a format
            // argument.
            _Template.Save(FingerTemplateFormat.Incits378_2009, _File);
            Assert.Equal(_Template.Minutiae, FingerTemplate.FromFile(_File).Minutiae);
            File.Delete(_File);

            // Replacing Minutiae with three entries updates MinutiaCount to match.
            _Copy.Minutiae = _Template.Minutiae.Take(3).ToArray();
            Assert.Equal(3, _Copy.MinutiaCount);
            using (var _Bitmap = new Bitmap(200, 200))
            using (var _Graphics = Graphics.FromImage(_Bitmap))
            {
                _Copy.DrawMinutiae(_Graphics);
                var _Mark = _Copy.Minutiae[0];
                // DrawMinutiae paints red on the bitmap three pixels above the first minutia.
                Assert.Equal(Color.Red.ToArgb(), _Bitmap.GetPixel(_Mark.X, _Mark.Y - 3).ToArgb());
            }
        }

        [Fact]
        public void TemplateRecordsAddRemoveAndRoundTrip()
        {
            using (var _Record = new FingerTemplateRecord())
            {
                var _First = gFinger1.CreateTemplate();
                var _Second = gFinger2.CreateTemplate();
                _Record.AddTemplate(_First);
                _Record.AddTemplate(_Second);
                _Record.AddTemplate(gFinger1b.CreateTemplate());
                // Removing _First by reference leaves _Second and finger1b. Removing index 1 then
                // drops finger1b, so _Second is the one template left.
                _Record.RemoveTemplate(_First);
                _Record.RemoveTemplateAt(1);
                Assert.Equal(1, _Record.TemplateCount);

                byte[] _Buffer = _Record.ToBuffer(FingerTemplateFormat.Incits378);
                using (var _Copy = FingerTemplateRecord.FromBuffer(_Buffer, (uint)_Buffer.Length, FingerTemplateFormat.Incits378))
                {
                    Assert.Equal(_Second.Minutiae, Assert.Single(_Copy.Templates).Minutiae);
                    Assert.Equal(1, ((FingerTemplateRecord)_Copy.Clone()).TemplateCount);
                }
                // The INCITS buffer is refused when read as ISO 19794.
                Assert.Equal(FingerError.InvalidFormat, ErrorOf(() => FingerTemplateRecord.FromBuffer(_Buffer, (uint)_Buffer.Length, FingerTemplateFormat.Iso19794)));
            }
        }

        [Fact]
        public void ImageRecordsRoundTrip()
        {
            using (var _Record = new FingerImageRecord())
            {
                _Record.AddImage(gFinger1);
                _Record.AddImage(gFinger2);
                // The compression setting is stored in the ISO record and read back with it, along
                // with both images in their order.
                _Record.DefaultCompressionAlgorithm = FingerImageCompressionAlgorithm.UncompressedPacked;
                string _File = Path.GetTempFileName();
                _Record.Save(FingerImageRecordFormat.Iso19794, _File);
                using (var _Copy = FingerImageRecord.FromFile(_File, FingerImageRecordFormat.Iso19794))
                {
                    Assert.Equal(2, _Copy.ImageCount);
                    Assert.Equal(gFinger2.Pixels, _Copy.Images[1].Pixels);
                    Assert.Equal(FingerImageCompressionAlgorithm.UncompressedPacked, _Copy.DefaultCompressionAlgorithm);
                }
                _Record.RemoveImageAt(0);
                byte[] _Buffer = _Record.ToBuffer(FingerImageRecordFormat.Incits381);
                // After index 0 is removed only finger2 remains. Its INCITS 381 buffer is read
                // back with the format given as Unknown.
                Assert.Equal(gFinger2.Pixels, Assert.Single(FingerImageRecord.FromBuffer(_Buffer, (uint)_Buffer.Length, FingerImageRecordFormat.Unknown).Images).Pixels);
                File.Delete(_File);
            }
        }
    }
}
