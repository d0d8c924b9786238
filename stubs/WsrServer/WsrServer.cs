// STAND-IN for the web service that WsrConnection calls, which cannot be had here: a small
// HttpListener server on localhost that answers every path WsrConnection uses, with the same
// Mercury.WsCommon contract classes and DataContractJsonSerializer. Its data come from seed.json;
// saves are kept while it runs. Start: mono WsrServer.exe <port> [seed.json]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Mercury.WsCommon;

namespace WsrServer
{
    [DataContract]
    public class Seed
    {
        [DataMember] public List<LoginDefs> Logins { get; set; }
        [DataMember] public List<Userlist> Users { get; set; }
        [DataMember] public List<SaveFingerAndToken> Fingers { get; set; }
        [DataMember] public List<CardxAppStructsandToken> Applications { get; set; }
        [DataMember] public List<ContingencyDefs> Contingency { get; set; }
        [DataMember] public List<FingerPrintAccuracyxUsr> FingerAccuracy { get; set; }
        [DataMember] public List<DocumentsDefs> Documents { get; set; }
    }

    /// <summary>
    /// The answer to a call whose token is not current; RequestDocumentsDefs names it token.
    /// </summary>
    [DataContract]
    public class Denied
    {
        [DataMember] public LoginDefs Token { get; set; }
        [DataMember] public LoginDefs token { get; set; }
    }

    public class WsrServer
    {
        private readonly HttpListener gListener = new HttpListener();
        private readonly Seed gSeed;
        private readonly Dictionary<string, LoginDefs> gSessions = new Dictionary<string, LoginDefs>();
        private readonly Dictionary<string, Func<Stream, object>> gRoutes = new Dictionary<string, Func<Stream, object>>();

        public static void Main(string[] args)
        {
            string _SeedPath = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            var _Server = new WsrServer(Convert.ToInt32(args[0]), _SeedPath);
            Console.WriteLine("WsrServer em http://localhost:{0}/", args[0]);
            _Server.Run();
        }

        public WsrServer(int pPort, string pSeedPath)
        {
            using (var _File = File.OpenRead(pSeedPath))
            {
                gSeed = Read<Seed>(_File);
            }
            Route<TokenDefs>("FingerPrint/WsFingerPrint.svc/GetContingency", r => r,
                (r, t) => new RequestContingencyDefs { Token = t, Contingency = gSeed.Contingency });
            Route<TokenAndUserDefine>("User/WsUsers.svc/Find", r => r.Token,
                (r, t) => new RequestUserList { Token = t, Users = gSeed.Users.Where(u => r.User.Id != 0 ? u.usr_id == r.User.Id
                    : u.usr_name.StartsWith(r.User.Name ?? "", StringComparison.OrdinalIgnoreCase)).ToList() });
            Route<TokenAndUsr_ID>("FingerPrint/WsFingerPrint.svc/GetFingers", r => r.Token,
                (r, t) => new RequestFingers { Token = t, FingerList = gSeed.Fingers.Where(f => f.USR_ID == r.USR_ID)
                    .Select(f => new Fingers { USRF_ID = f.USRF_ID, USRFP_HAND = f.USRFP_HAND, USRFP_FINGERPRINT = f.USRFP_FINGERPRINT }).ToList() });
            Route<SystemParameterAndToken>("Security/Security.svc/GetSystemParameters", r => r.Token,
                (r, t) => new RequestSystemParameters { Token = t });
            Route<SecurityRestAndToken>("Security/Security.svc/GetSecuriTyRestrict", r => r.Token,
                (r, t) => new RequestSecurityRest { Token = t });
            Route<TokenAndUsr_ID>("FingerPrint/WsFingerPrint.svc/GetFingerAccuracyxUsr", r => r.Token,
                (r, t) => new RequestFingerPrintAccuracyxUsr { Token = t, FingerAccuracyList = gSeed.FingerAccuracy });
            Route<TokenAndUsr_ID_So_id>("FingerPrint/WsFingerPrint.svc/GetFingerAccuracyToOperator", r => r.Token,
                (r, t) => new RequestFingerPrintAccuracyxUsr { Token = t, FingerAccuracyList = gSeed.FingerAccuracy });
            Route<CardxAppStructsandToken>("Cards/WsCards.svc/SaveCardsxappstructs", r => r.Token,
                (r, t) => { gSeed.Applications.Add(r); return new RequestCardsxappstructs { Token = t }; });
            Route<SaveFingerAndToken>("FingerPrint/WsFingerPrint.svc/SaveFingerCollect", r => r.Token,
                (r, t) => { gSeed.Fingers.RemoveAll(f => f.USR_ID == r.USR_ID); gSeed.Fingers.Add(r); return new RequestSavefinger { Token = t }; });
            Route<ApplicationAndToken>("Cards/WsCards.svc/ExistApplication", r => r.Token,
                (r, t) => new RequestCardApplicationId { Token = t, Exist = gSeed.Applications.Any(a => a.Crd_intSnr == r.Crd_intSnr
                    && a.Application.Iss_id == r.Application.Iss_id && a.Application.App_id == r.Application.App_id) });
            Route<TokenDefs>("Documents/WsDocuments.svc/GetDocuments", r => r,
                (r, t) => new RequestDocumentsDefs { token = t, Documents = gSeed.Documents });
            Route<RequestSecurityUserDt>("Security/Security.svc/GetSecurityUserDt", r => r.Token,
                (r, t) => new ResponseSecurityUserDt { Token = t });
            gListener.Prefixes.Add(string.Format("http://localhost:{0}/", pPort));
            gListener.Start();
        }

        public void Run()
        {
            while (gListener.IsListening)
            {
                HttpListenerContext _Context;
                try { _Context = gListener.GetContext(); }
                catch (Exception) { return; }
                try
                {
                    byte[] _Answer = Answer(_Context.Request);
                    _Context.Response.ContentType = "application/json";
                    _Context.Response.OutputStream.Write(_Answer, 0, _Answer.Length);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    _Context.Response.StatusCode = ex is KeyNotFoundException ? 404 : 500;
                }
                _Context.Response.Close();
            }
        }

        public void Stop()
        {
            gListener.Stop();
        }

        private byte[] Answer(HttpListenerRequest pRequest)
        {
            string[] _Parts = pRequest.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            object _Result;
            lock (gSeed)
            {
                if (string.Join("/", _Parts) == "Security/Security.svc/Login")
                {
                    TokenDefs _Credentials = Read<TokenDefs>(pRequest.InputStream);
                    _Result = Login(_Credentials.UserName, _Credentials.PasswWord);
                }
                else
                {
                    _Result = gRoutes[string.Join("/", _Parts)](pRequest.InputStream);
                }
            }
            var _Stream = new MemoryStream();
            new DataContractJsonSerializer(_Result.GetType()).WriteObject(_Stream, _Result);
            return _Stream.ToArray();
        }

        private LoginDefs Login(string pUser, string pPassword)
        {
            LoginDefs _Login = gSeed.Logins.FirstOrDefault(l => l.Usr_login == pUser && l.Usr_Password == pPassword);
            if (_Login == null)
            {
                return new LoginDefs { Status = "Usuário ou senha inválidos" };
            }
            var _Session = new LoginDefs { Status = "OK", Token = NewId(), SessionID = NewId(), Usr_login = _Login.Usr_login, Usr_Password = _Login.Usr_Password, US_ID = _Login.US_ID };
            gSessions[_Session.SessionID] = _Session;
            return _Session;
        }

        /// <summary>
        /// Answers a body call: a current token and session get Status OK and a fresh token,
        /// anything else another Status and no data.
        /// </summary>
        private void Route<T>(string pPath, Func<T, TokenDefs> pToken, Func<T, LoginDefs, object> pAnswer)
        {
            gRoutes[pPath] = pBody =>
            {
                T _Request = Read<T>(pBody);
                TokenDefs _Token = pToken(_Request);
                LoginDefs _Session;
                if (_Token == null || _Token.SessionID == null || !gSessions.TryGetValue(_Token.SessionID, out _Session) || _Session.Token != _Token.Token)
                {
                    var _Denied = new LoginDefs { Status = "Token inválido" };
                    return new Denied { Token = _Denied, token = _Denied };
                }
                _Session.Token = NewId();
                return pAnswer(_Request, _Session);
            };
        }

        private static string NewId()
        {
            return Guid.NewGuid().ToString("N");
        }

        private static T Read<T>(Stream pStream)
        {
            return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(pStream);
        }
    }
}
