/*
 * Runs FingerControl's card operations against a card file that the constructor writes and names
 * to the reader through the MCRD_CARD environment variable. Dispose clears that variable and then
 * deletes the file. xUnit builds a new instance for every test, so each test starts from a freshly
 * written card with the variable set. WrittenFingerIsReadBack follows one session in order: open
 * communication, detect the card for its serial and tag, write a finger, read it back, load the
 * card data, then close. The other tests cover the edges: no card file, finger indexes past five,
 * and template file lookup.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using CYREVIA.Finger.FingerReader;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// FingerControl's card jobs on the card reader stand-in, with a card file made here.
    /// </summary>
    public class CardTests : IDisposable
    {
        /// <summary>
        /// Path.GetTempFileName creates an empty file and returns its name, so the field names a
        /// real file even before the constructor fills it.
        /// </summary>
        private readonly string gCard = Path.GetTempFileName();

        public CardTests()
        {
            // Serial 0x12345678, tag 0x20, then the card data: issuer 7, design 1, CardSnr, AppQty 1
            // with the application 7/10, and an empty biometric record.
            byte[] _Card = new byte[5 + 855 + 1054];
            // The first five bytes hold the serial and tag, so the card data proper starts at
            // offset 5, and every offset below is counted from the start of the whole file. Issuer
            // sits at 5–6, design at 7–8 and CardSnr at 9–12. BitConverter writes in the machine's
            // byte order.
            BitConverter.GetBytes(0x12345678u).CopyTo(_Card, 0);
            _Card[4] = 0x20;
            BitConverter.GetBytes((ushort)7).CopyTo(_Card, 5);
            BitConverter.GetBytes((ushort)1).CopyTo(_Card, 7);
            BitConverter.GetBytes(0x12345678u).CopyTo(_Card, 9);
            // Offsets 13 to 18 stay zero. Byte 19 is AppQty and the application ids follow from
            // offset 20.
            _Card[19] = 1;
            BitConverter.GetBytes((ushort)7).CopyTo(_Card, 20);
            BitConverter.GetBytes((ushort)10).CopyTo(_Card, 22);
            File.WriteAllBytes(gCard, _Card);
            // The reader finds the card through this variable. Clearing it, as
            // NoCardIsDetectedWithoutTheCardFile does, takes the card away.
            Environment.SetEnvironmentVariable("MCRD_CARD", gCard);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MCRD_CARD", null);
            File.Delete(gCard);
        }

        [Fact]
        public void WrittenFingerIsReadBack()
        {
            // The serial and tag returned by detection are passed to every card call below.
            Assert.True(FingerControl.OpenCommunication(1, 115200, 0, 5, 6));
            Assert.True(FingerControl.DetectCard(out uint _Serial, out byte _Tag));
            Assert.Equal(0x12345678u, _Serial);
            Assert.Equal(0x20, _Tag);

            // Each template byte is i * 3 cut to a byte, so index 90 gives 270, stored as 14.
            // Because the pattern wraps, a shifted or misplaced byte shows up in the comparison.
            byte[] _Template = Enumerable.Range(0, 192).Select(i => (byte)(i * 3)).ToArray();
            byte[] _Sectors = null;
            // Finger 4 and hand 'L' are written along with the 192-byte template. The sector array
            // comes back through ref, and nine sectors are expected for this write.
            Assert.Equal(0, FingerControl.UpdateFinger(_Serial, 10, 7, 1, _Template, 4, (byte)'L', 0, (byte)FingerControl.BioType.Thermic, 1, 2, 0, 192, ref _Sectors));
            Assert.Equal(9, _Sectors.Length);

            byte[] _Read = null;
            byte _Finger = 0, _Hand = 0;
            // Reading with the same serial and application ids returns the exact template bytes,
            // finger and hand written above.
            Assert.Equal(0, FingerControl.ReadCard(_Serial, 10, 7, 1, ref _Read, ref _Finger, ref _Hand, 0, 0, 0, 0, 0, 0));
            Assert.Equal(_Template, _Read);
            Assert.Equal(4, _Finger);
            Assert.Equal((byte)'L', _Hand);

            var _Data = FingerControl.LoadCard(_Serial, _Tag, 1);
            Assert.Equal(0x12345678u, _Data.CardSnr);
            Assert.Equal(1, _Data.AppQty);
            Assert.Equal(10, _Data.AppList[0].AppID);
            // A serial that differs from the card's makes LoadCard throw instead of returning
            // data.
            Assert.Throws<ExternalException>(() => FingerControl.LoadCard(0x87654321, _Tag, 1));
            Assert.True(FingerControl.CloseCommunication());
        }

        [Fact]
        public void NoCardIsDetectedWithoutTheCardFile()
        {
            // The constructor has already set the variable, so it is cleared here to take the card
            // away. Dispose still deletes the file afterwards.
            Environment.SetEnvironmentVariable("MCRD_CARD", null);
            // Opening communication succeeds even with no card present. Only detection fails, and
            // it leaves the serial at zero.
            Assert.True(FingerControl.OpenCommunication(1, 115200, 0, null, null, 1, 2, 3));
            Assert.False(FingerControl.DetectCard(out uint _Serial, out byte _Tag));
            Assert.Equal(0u, _Serial);
            Assert.Throws<ExternalException>(() => FingerControl.LoadCard(0x12345678, 0x20, 1));
        }

        [Fact]
        public void FingerIndexOutsideOneToFiveIsReadAsZero()
        {
            byte[] _Sectors = null, _Read = null;
            byte _Finger = 0, _Hand = 0;
            // UpdateFinger and ReadCard run here without opening communication, and their results
            // go unchecked; only the finger index is asserted. Each pass writes a one-byte
            // template with index i, so 1 through 5 come back unchanged.
            for (byte i = 1; i <= 5; i++)
            {
                FingerControl.UpdateFinger(0x12345678, 10, 7, 1, new byte[] { i }, i, (byte)'R', 0, 1, 1, 2, 0, 1, ref _Sectors);
                FingerControl.ReadCard(0x12345678, 10, 7, 1, ref _Read, ref _Finger, ref _Hand, 0, 0, 0, 0, 0, 0);
                Assert.Equal(i, _Finger);
            }
            // Index 6 is written the same way but reads back as 0.
            FingerControl.UpdateFinger(0x12345678, 10, 7, 1, new byte[] { 6 }, 6, (byte)'R', 0, 1, 1, 2, 0, 1, ref _Sectors);
            FingerControl.ReadCard(0x12345678, 10, 7, 1, ref _Read, ref _Finger, ref _Hand, 0, 0, 0, 0, 0, 0);
            Assert.Equal(0, _Finger);
        }

        [Fact]
        public void TemplateSettingsNeedAnExistingFile()
        {
            // An empty path and the path to a missing file are both refused. The constructor's
            // card file serves as an existing file, whatever its contents.
            Assert.False(FingerControl.LoadTemplate(""));
            Assert.False(FingerControl.LoadTemplate(gCard + ".missing"));
            Assert.True(FingerControl.LoadTemplate(gCard));
        }
    }
}
