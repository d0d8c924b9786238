/*
 * Checks the web service client against the one server the "server" collection shares, which xUnit
 * injects into the constructor. The expected ids, names and counts come from the server's
 * seed.json. Most tests begin from a connection the fixture has already logged in as admin. Saves
 * made here, a finger for user 105 and a card application, change that shared server state for
 * later tests in the run.
 */
using System.Linq;
using Mercury.WsCommon;
using Xunit;

namespace Security.Tests
{
    [Collection("server")]
    public class WsrConnectionTests
    {
        private readonly ServerFixture gServer;

        public WsrConnectionTests(ServerFixture pServer)
        {
            gServer = pServer;
        }

        [Fact]
        public void LoginAndLoginExist()
        {
            var _Connection = new CYREVIA.Finger.WSRConnection.WsrConnection(gServer.Url);
            // LoginExist returns a number rather than a bool: 2 for these credentials, 0 for a
            // wrong password.
            Assert.Equal(2, _Connection.LoginExist("operador", "senha"));
            Assert.Equal(0, _Connection.LoginExist("operador", "errada"));
            Assert.False(_Connection.Login("admin", "errada"));
            Assert.True(_Connection.Login("admin", "1234"));
            // A successful login leaves a token on the connection that carries the user's id, 1
            // for admin.
            Assert.Equal(1, _Connection._Token.US_ID);
        }

        [Fact]
        public void FindByNameIgnoresCaseAndByCodeFindsOne()
        {
            var _Connection = gServer.LoggedIn();
            var _ByName = _Connection.GetUserList(new UserDefine { Name = "an" });
            // The lowercase fragment is expected to match only users 101 and 102, in that order.
            Assert.Equal(new[] { 101, 102 }, _ByName.Select(u => u.usr_id).ToArray());
            // With Id set, a single user comes back even though the name "A" is given too.
            var _ByCode = _Connection.GetUserList(new UserDefine { Id = 104, Name = "A" });
            Assert.Equal("BRUNO COSTA", Assert.Single(_ByCode).usr_name);
        }

        [Fact]
        public void SavedFingerIsReadBack()
        {
            var _Connection = gServer.LoggedIn();
            // User 105 starts without fingers in the seed, so the save below is the only one read
            // back.
            Assert.Empty(_Connection.GetFingerPrint(105).FingerList);
            var _Saved = _Connection.SaveData(new SaveFingerAndToken { USR_ID = 105, USRF_ID = 4, USRFP_HAND = "L", USRFP_FINGERPRINT = new byte[] { 1, 2, 3 } });
            Assert.Equal("OK", _Saved.Token.Status);
            var _Finger = Assert.Single(_Connection.GetFingerPrint(105).FingerList);
            Assert.Equal(4, _Finger.USRF_ID);
            Assert.Equal("L", _Finger.USRFP_HAND);
            Assert.Equal(new byte[] { 1, 2, 3 }, _Finger.USRFP_FINGERPRINT);
        }

        [Fact]
        public void StaleTokenIsRefused()
        {
            var _Connection = gServer.LoggedIn();
            string _Old = _Connection._Token.Token;
            Assert.Equal(3, _Connection.GetUserList(new UserDefine { Name = "A" }).Count);
            // Each call replaces the connection's token, so the value saved before it is no longer
            // current.
            Assert.NotEqual(_Old, _Connection._Token.Token);
            _Connection._Token.Token = _Old;
            // A stale token yields an empty list and a reply with a null token instead of an
            // exception.
            Assert.Empty(_Connection.GetUserList(new UserDefine { Name = "A" }));
            Assert.Null(_Connection.GetFingerPrint(102).Token);
        }

        [Fact]
        public void ListsAndParameters()
        {
            var _Connection = gServer.LoggedIn();
            Assert.Equal(2, _Connection.GetContingency().Count);
            Assert.Equal("OK", _Connection.GetSystemParameters("FINGER", "ACCURACY").Token.Status);
            Assert.Equal("OK", _Connection.GetSecurityRestrct(1, 2).Token.Status);
            Assert.Equal(3, _Connection.GetFingerAccuracy(101).FingerAccuracyList.Count);
            Assert.Equal(3, _Connection.GetFingerAccuracyToOperator(7, 101).FingerAccuracyList.Count);
            Assert.Equal(4, _Connection.GetDocuments().Count);
            Assert.Equal("OK", _Connection.GetSecurityUserDt(new RequestSecurityUserDt()).Token.Status);
        }

        [Fact]
        public void SavedCardApplicationExists()
        {
            var _Connection = gServer.LoggedIn();
            // The seed already holds application 1/10 for this card number; 2/20 for card 77
            // exists only after the save.
            Assert.True(_Connection.ExistApplication(1, 10, 305419896));
            Assert.False(_Connection.ExistApplication(2, 20, 77));
            var _Card = new CardxAppStructsandToken { Crd_intSnr = 77, Application = new ApplicationId { Iss_id = 2, App_id = 20 } };
            Assert.Equal("OK", _Connection.SaveCardsxAppsStructs(_Card).Token.Status);
            Assert.True(_Connection.ExistApplication(2, 20, 77));
        }

        [Fact]
        public void ConvertToMakesOneColumnPerProperty()
        {
            var _Table = Converts.ConvertTo<Fingers>(new[] { new Fingers { USRF_ID = 3, USRFP_HAND = "R", USRFP_FINGERPRINT = new byte[] { 9 } } });
            // Columns follow the Fingers properties in the listed order, and the byte array is
            // stored in the cell unchanged.
            Assert.Equal(new[] { "USRF_ID", "USRFP_HAND", "USRFP_FINGERPRINT" }, _Table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName).ToArray());
            Assert.Equal(new byte[] { 9 }, (byte[])_Table.Rows[0]["USRFP_FINGERPRINT"]);
        }
    }
}
