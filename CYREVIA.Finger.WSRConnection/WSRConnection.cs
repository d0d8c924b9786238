/*
 * Wraps a set of JSON web services under one base address, turning each call into a POST of a
 * serialized request and a deserialized reply. Each call serializes a request with
 * DataContractJsonSerializer, sends it through UploadData to a fixed relative service path, reads
 * the reply into a response type and checks the status in the reply's token. Login fills the
 * shared _Token session state, which later calls embed in their requests; on an "OK" status they
 * copy the returned token fields back into _Token so the next call sends the newest values. Other
 * statuses yield a default or empty result, while HTTP and deserialization errors reach the
 * caller.
 */
namespace CYREVIA.Finger.WSRConnection
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.IO;
    using Mercury.WsCommon;
    using ApplicationId = Mercury.WsCommon.ApplicationId;


    public class WsrConnection   
    {
        /// <summary>
        /// Base address that every relative service path is appended to; it is set once in the
        /// constructor.
        /// </summary>
        string _URLConnection;
        /// <summary>
        /// A single WebClient is shared by every request of this instance. WebClient does not
        /// support overlapping operations, so calls on one WsrConnection must run one at a time.
        /// </summary>
        WebClient _WebClient;
        string _User;
        string _Password;
        /// <summary>
        /// Session state for the service. Login replaces it with a new instance. Every other
        /// service method copies it into its request and, on an "OK" reply, overwrites its Token,
        /// SessionID, UserName, PasswWord and US_ID fields in place. Until Login succeeds, the
        /// other methods send whatever this holds.
        /// </summary>
        public TokenDefs _Token;

        /// <summary>
        /// Only stores the base address and prepares the client; no request is sent until a service
        /// method is called.
        /// </summary>
        public WsrConnection(string pUrlConnection)
        {
            _URLConnection = pUrlConnection;
            _WebClient = new System.Net.WebClient();
            _WebClient.Headers["Content-type"] = "application/json";
            _WebClient.Encoding = System.Text.Encoding.UTF8;
        }

        /// <summary>
        /// Posts Data to the base address joined with the relative path and returns the raw reply
        /// body. Every service method in this class goes through here. The catch only rethrows, so
        /// WebException and other failures reach the caller unchanged.
        /// </summary>
        private byte[] UploadData(byte[] Data, string Url)
        {
            try
            {               
                    // The join adds exactly one slash. For example, base "B" and path
                    // "Security/Security.svc/Login" give "B/Security/Security.svc/Login". A base
                    // that already ends in "/" produces a double slash.
                    string _Url = string.Format("{0}/{1}", _URLConnection, Url);
                    // Content type and encoding are set again before each POST, so every request
                    // goes out declared as UTF-8 JSON even though the same client serves all
                    // calls.
                    _WebClient.Headers["Content-type"] = "application/json";
                    _WebClient.Encoding = System.Text.Encoding.UTF8;
                    return _WebClient.UploadData(_Url, "POST", Data);               
                }               
            catch (Exception)
            {                
                throw;
            }

        }

        /// <summary>
        /// GET counterpart of UploadData. It builds the address the same way and returns the raw
        /// body, and failures propagate.
        /// </summary>
        private byte[] DownloadData(string Url)
        {
            try
            {
                string _Url = string.Format("{0}/{1}", _URLConnection, Url);
                return _WebClient.DownloadData(_Url);
            }
            catch (Exception)
            {

                throw;
            }
            
        }


        /// <summary>
        /// Checks credentials without touching _Token. It posts the name and password to the login
        /// service and returns the user id from the reply when the status is "OK", or 0 otherwise.
        /// A caller therefore treats 0 as "not accepted".
        /// </summary>
        public int LoginExist(string pUserName, string pPassword)
        {
            MemoryStream _Credentials = new MemoryStream();
            // The credentials travel in a TokenDefs with only UserName and PasswWord set; the same
            // shape is used by Login.
            new DataContractJsonSerializer(typeof(TokenDefs)).WriteObject(_Credentials, new TokenDefs { UserName = pUserName, PasswWord = pPassword });
            byte[] _buffer = UploadData(_Credentials.ToArray(), "Security/Security.svc/Login");
            System.Runtime.Serialization.Json.DataContractJsonSerializer loginDefs = new DataContractJsonSerializer(typeof(LoginDefs));
            MemoryStream stream = new MemoryStream(_buffer);
            var _LoginDefs = (LoginDefs)loginDefs.ReadObject(stream);

            // The comparison is ordinal and case-sensitive, so a status of "ok" or "OK " counts as
            // a failure.
            if (_LoginDefs.Status == "OK")
            {
                return _LoginDefs.US_ID;
            }
            else
            {
                Console.WriteLine(_LoginDefs.Status);
                return 0;
            }

        }

        /// <summary>
        /// Same request as LoginExist, but on "OK" it starts a new session by building a fresh
        /// _Token from the reply and returns true. On any other status it writes the status to the
        /// console, leaves _Token as it was and returns false.
        /// </summary>
        public bool Login(string pUserName, string pPassword)
        {
            MemoryStream _Credentials = new MemoryStream();
            new DataContractJsonSerializer(typeof(TokenDefs)).WriteObject(_Credentials, new TokenDefs { UserName = pUserName, PasswWord = pPassword });
            byte[] _buffer = UploadData(_Credentials.ToArray(), "Security/Security.svc/Login");
            DataContractJsonSerializer loginDefs = new DataContractJsonSerializer(typeof(LoginDefs));
            MemoryStream stream = new MemoryStream(_buffer);
            var _LoginDefs = (LoginDefs)loginDefs.ReadObject(stream);

            if (_LoginDefs.Status == "OK")
            {
                // A new instance is created here instead of reusing the old one, so any TokenDefs
                // reference taken before this Login no longer reflects the session.
                _Token = new TokenDefs();
                _Token.Token = _LoginDefs.Token;
                _Token.SessionID = _LoginDefs.SessionID;
                _Token.UserName = _LoginDefs.Usr_login;
                // The login reply carries Usr_login and Usr_Password; they are stored under
                // UserName and PasswWord, the names the token type uses when it is sent back on
                // later calls.
                _Token.PasswWord = _LoginDefs.Usr_Password;
                _Token.US_ID = _LoginDefs.US_ID;
                return true;
            }
            else
            {
                Console.WriteLine(_LoginDefs.Status);
                return false;
            }
        }

        /// <summary>
        /// Sends only the current token to the contingency service and returns its list. A status
        /// other than "OK", or an empty list in the reply, both give a new empty list, so callers
        /// never get null through those paths.
        /// </summary>
        public List<ContingencyDefs> GetContingency()
        {
            try
            {               
                List<ContingencyDefs> _Conts = new List<ContingencyDefs>();
                DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestContingencyDefs));
                DataContractJsonSerializer ReqToken = new DataContractJsonSerializer(typeof(TokenDefs));
                MemoryStream stream = new MemoryStream();
                // The request body is just the serialized _Token, with no other parameters.
                ReqToken.WriteObject(stream, _Token );
                byte[] _Buffer = UploadData(stream.ToArray(), "FingerPrint/WsFingerPrint.svc/GetContingency");
                MemoryStream streamResponse = new MemoryStream(_Buffer);
                var _Contingencies = (RequestContingencyDefs)Req.ReadObject(streamResponse);
                // Token fields are refreshed only on "OK"; on failure _Token keeps the values sent
                // in this request.
                if (_Contingencies.Token.Status == "OK")
                {
                    _Token.Token = _Contingencies.Token.Token;
                    _Token.SessionID = _Contingencies.Token.SessionID;
                    _Token.UserName = _Contingencies.Token.Usr_login;
                    _Token.PasswWord = _Contingencies.Token.Usr_Password;
                    _Token.US_ID = _Contingencies.Token.US_ID;
                    // An empty server list is swapped for the local empty list; the result is
                    // empty in both cases.
                    if (_Contingencies.Contingency.Count > 0)
                    {
                        return _Contingencies.Contingency;
                    }
                    else return _Conts;
                }
                else return _Conts;  
            }
            catch (Exception)
            {                
                throw;
            }
          
        }

        /// <summary>
        /// Searches users matching pUser. The request pairs the current token with the filter in a
        /// TokenAndUserDefine and posts it to the user find service. The result is the server's
        /// Users list on "OK", or a new empty list when the status differs or Users is null.
        /// </summary>
        public List<Userlist> GetUserList(UserDefine pUser)
        {
            List<Userlist> _UserList = new List<Userlist>();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestUserList));
            DataContractJsonSerializer ReqTokenUser = new DataContractJsonSerializer(typeof(TokenAndUserDefine));
            MemoryStream stream = new MemoryStream();
            // The request wrapper holds the _Token reference itself, so the token sent is the
            // session state as it is at serialization time.
            TokenAndUserDefine _Pt = new TokenAndUserDefine();
            _Pt.Token  = _Token;
            _Pt.User = pUser;
            ReqTokenUser.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "User/WsUsers.svc/Find");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _UserFind = (RequestUserList)Req.ReadObject(streamResponse);
            if (_UserFind.Token.Status == "OK")
            {
                _Token.Token = _UserFind.Token.Token;
                _Token.SessionID = _UserFind.Token.SessionID;
                _Token.UserName = _UserFind.Token.Usr_login;
                _Token.PasswWord = _UserFind.Token.Usr_Password;
                _Token.US_ID = _UserFind.Token.US_ID;

                // The reply may omit the user list; this guard turns that case into an empty list.
                if (_UserFind.Users != null)
                    return _UserFind.Users;
                else
                    return _UserList;

            }
            else
                return _UserList;

           
        }

        /// <summary>
        /// Fetches the finger records of one user by id. On "OK" it refreshes _Token and returns
        /// the deserialized reply as is. Otherwise it returns a newly constructed RequestFingers
        /// whose contents depend on that type's constructor.
        /// </summary>
        public RequestFingers GetFingerPrint(int pUser_id)
        {
            RequestFingers _Result = new RequestFingers();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestFingers));
            DataContractJsonSerializer ReqTokenUser = new DataContractJsonSerializer(typeof(TokenAndUsr_ID));
            MemoryStream stream = new MemoryStream();
            TokenAndUsr_ID _Pt = new TokenAndUsr_ID();
            _Pt.Token = _Token;
            _Pt.USR_ID = pUser_id;
            ReqTokenUser.WriteObject(stream, _Pt);
            
            byte[] _Buffer = UploadData(stream.ToArray(), "FingerPrint/WsFingerPrint.svc/GetFingers");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _Fingers = (RequestFingers)Req.ReadObject(streamResponse);

            // Reading Token.Status assumes the reply always carries a token object; this holds for
            // every method below that checks Token.Status.
            if (_Fingers.Token.Status == "OK")
            {
                _Token.Token = _Fingers.Token.Token;
                _Token.SessionID = _Fingers.Token.SessionID;
                _Token.UserName = _Fingers.Token.Usr_login;
                _Token.PasswWord = _Fingers.Token.Usr_Password;
                _Token.US_ID = _Fingers.Token.US_ID;


                if (_Fingers.FingerList.Count >= 0)
                {
                    try
                    {
                        return _Fingers;
                    }
                    catch (Exception)
                    {
                        return _Result;
                    }
                }
                else
                    return _Result;
            }
            else
                return _Result;
        }
          


        /// <summary>
        /// Looks up system parameters by type and code. The pair is sent inside a SystemParameters
        /// object next to the token. The method returns the full reply on "OK", or a new empty
        /// RequestSystemParameters otherwise.
        /// </summary>
        public RequestSystemParameters GetSystemParameters(string pSpType, string pSpCode)
        {
            RequestSystemParameters _Result = new RequestSystemParameters();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestSystemParameters));
            DataContractJsonSerializer ReqTokenSyspar = new DataContractJsonSerializer(typeof(SystemParameterAndToken));
            MemoryStream stream = new MemoryStream();
            SystemParameterAndToken _Pt = new SystemParameterAndToken();
            _Pt.Token = _Token;
            // Only Sp_Code and Sp_Type are set on the parameter; any other fields keep their
            // defaults in the serialized request.
            _Pt.Parameter = new SystemParameters();
            _Pt.Parameter.Sp_Code = pSpCode;
            _Pt.Parameter.Sp_Type = pSpType;            
            ReqTokenSyspar .WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "Security/Security.svc/GetSystemParameters");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _Parameters = (RequestSystemParameters)Req.ReadObject(streamResponse);

            if (_Parameters.Token.Status == "OK")
            {
                _Token.Token = _Parameters.Token.Token;
                _Token.SessionID = _Parameters.Token.SessionID;
                _Token.UserName = _Parameters.Token.Usr_login;
                _Token.PasswWord = _Parameters.Token.Usr_Password;
                _Token.US_ID = _Parameters.Token.US_ID;
                return _Parameters;
            }
            else
                return _Result;
           
        }
        
        /// <summary>
        /// Queries a security restriction identified by an object id and an item id, sent as
        /// SO_OBJECTID and SRD_ITEM. It returns the reply on "OK" and a new default
        /// RequestSecurityRest otherwise, refreshing _Token only in the first case.
        /// </summary>
        public RequestSecurityRest GetSecurityRestrct(int pSObject, int pSItem)
        {
            RequestSecurityRest _Result = new RequestSecurityRest();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestSecurityRest));
            DataContractJsonSerializer ReqTokenSysSecRes = new DataContractJsonSerializer(typeof(SecurityRestAndToken));
            MemoryStream stream = new MemoryStream();
            SecurityRestAndToken _Pt = new SecurityRestAndToken();
            _Pt.Token = _Token;
            _Pt.SecurityRestItem = new SecurityRest();
            _Pt.SecurityRestItem.SO_OBJECTID = pSObject;
            _Pt.SecurityRestItem.SRD_ITEM = pSItem;
            ReqTokenSysSecRes.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "Security/Security.svc/GetSecuriTyRestrict");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _SecurityRest = (RequestSecurityRest)Req.ReadObject(streamResponse);

            if (_SecurityRest.Token.Status == "OK")
            {
                _Token.Token = _SecurityRest.Token.Token;
                _Token.SessionID = _SecurityRest.Token.SessionID;
                _Token.UserName = _SecurityRest.Token.Usr_login;
                _Token.PasswWord = _SecurityRest.Token.Usr_Password;
                _Token.US_ID = _SecurityRest.Token.US_ID;
                return _SecurityRest;
            }
            else
                return _Result;
        }

        /// <summary>
        /// Requests the finger accuracy data of one user through the same TokenAndUsr_ID request
        /// shape as GetFingerPrint. The result is the reply on "OK", or a new default object
        /// otherwise.
        /// </summary>
        public RequestFingerPrintAccuracyxUsr GetFingerAccuracy(int pUser_id)
        {
            RequestFingerPrintAccuracyxUsr _Result = new RequestFingerPrintAccuracyxUsr();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestFingerPrintAccuracyxUsr));
            DataContractJsonSerializer ReqTokenUser = new DataContractJsonSerializer(typeof(TokenAndUsr_ID));
            MemoryStream stream = new MemoryStream();
            TokenAndUsr_ID _Pt = new TokenAndUsr_ID();
            _Pt.Token = _Token;
            _Pt.USR_ID = pUser_id;
            ReqTokenUser.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "FingerPrint/WsFingerPrint.svc/GetFingerAccuracyxUsr");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _FingerAccuracy = (RequestFingerPrintAccuracyxUsr)Req.ReadObject(streamResponse);
            if (_FingerAccuracy.Token.Status == "OK")
            {
                _Token.Token = _FingerAccuracy.Token.Token;
                _Token.SessionID = _FingerAccuracy.Token.SessionID;
                _Token.UserName = _FingerAccuracy.Token.Usr_login;
                _Token.PasswWord = _FingerAccuracy.Token.Usr_Password;
                _Token.US_ID = _FingerAccuracy.Token.US_ID;


                if (_FingerAccuracy.FingerAccuracyList.Count >= 0)
                {
                    try
                    {
                        return _FingerAccuracy;
                    }
                    catch (Exception)
                    {
                        return _Result;
                    }
                }
                else
                    return _Result;
            }
            else return _Result;
       }

        /// <summary>
        /// Like GetFingerAccuracy, but the request also carries an object id as SO_ID. Note the
        /// parameter order: the object id comes first and the user id second. Both map to the same
        /// RequestFingerPrintAccuracyxUsr response type.
        /// </summary>
        public RequestFingerPrintAccuracyxUsr GetFingerAccuracyToOperator(int pObject_id, int pUser_id)
        {
            RequestFingerPrintAccuracyxUsr _Result = new RequestFingerPrintAccuracyxUsr ();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestFingerPrintAccuracyxUsr));
            DataContractJsonSerializer ReqTokenUser = new DataContractJsonSerializer(typeof(TokenAndUsr_ID_So_id));
            MemoryStream stream = new MemoryStream();
            // The request type has separate USR_ID and SO_ID fields, so swapping the two int
            // arguments sends a different query without any error.
            TokenAndUsr_ID_So_id _Pt = new TokenAndUsr_ID_So_id();
            _Pt.Token = _Token;
            _Pt.USR_ID = pUser_id;
            _Pt.SO_ID = pObject_id;
            ReqTokenUser.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "FingerPrint/WsFingerPrint.svc/GetFingerAccuracyToOperator");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _FingerAccuracy = (RequestFingerPrintAccuracyxUsr)Req.ReadObject(streamResponse);
            if (_FingerAccuracy.Token.Status == "OK")
            {
                _Token.Token = _FingerAccuracy.Token.Token;
                _Token.SessionID = _FingerAccuracy.Token.SessionID;
                _Token.UserName = _FingerAccuracy.Token.Usr_login;
                _Token.PasswWord = _FingerAccuracy.Token.Usr_Password;
                _Token.US_ID = _FingerAccuracy.Token.US_ID;


                if (_FingerAccuracy.FingerAccuracyList.Count >= 0)
                {
                    try
                    {
                        return _FingerAccuracy;
                    }
                    catch (Exception)
                    {
                        return _Result;
                    }
                }
                else
                    return _Result;
            }
            else return _Result;
        }

        /// <summary>
        /// Saves card and application structure data supplied by the caller. The caller fills
        /// everything except the token, which this method sets from _Token before posting. It
        /// returns the server's reply on "OK", or a new default RequestCardsxappstructs otherwise.
        /// </summary>
        public RequestCardsxappstructs SaveCardsxAppsStructs(CardxAppStructsandToken pToken)
        {
            RequestCardsxappstructs _Result = new RequestCardsxappstructs();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestCardsxappstructs));
            DataContractJsonSerializer ReqSaveCardsxAppsStructs = new DataContractJsonSerializer(typeof(CardxAppStructsandToken));
            MemoryStream stream = new MemoryStream();
            // The argument's Token is assigned here, so a token the caller put on pToken is
            // replaced by the session token.
            CardxAppStructsandToken _Pt = pToken;
            _Pt.Token = _Token;            
            ReqSaveCardsxAppsStructs.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "Cards/WsCards.svc/SaveCardsxappstructs");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _Cardsxappstructs = (RequestCardsxappstructs)Req.ReadObject(streamResponse);

            if (_Cardsxappstructs.Token.Status == "OK")
            {
                _Token.Token = _Cardsxappstructs.Token.Token;
                _Token.SessionID = _Cardsxappstructs.Token.SessionID;
                _Token.UserName = _Cardsxappstructs.Token.Usr_login;
                _Token.PasswWord = _Cardsxappstructs.Token.Usr_Password;
                _Token.US_ID = _Cardsxappstructs.Token.US_ID;
                return _Cardsxappstructs;
            }
            else
                return _Result;
        }

        /// <summary>
        /// Sends collected finger data to the save service with the same pattern as
        /// SaveCardsxAppsStructs. The current _Token is placed on the supplied request, and the
        /// reply comes back on "OK" or a new default RequestSavefinger otherwise.
        /// </summary>
        public RequestSavefinger SaveData(SaveFingerAndToken pToken)
        {
            RequestSavefinger _Result = new RequestSavefinger();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestSavefinger));
            DataContractJsonSerializer ReqSaveFinger = new DataContractJsonSerializer(typeof(SaveFingerAndToken));
            MemoryStream stream = new MemoryStream();
            SaveFingerAndToken _Pt = pToken;
            _Pt.Token = _Token;
            ReqSaveFinger.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "FingerPrint/WsFingerPrint.svc/SaveFingerCollect");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _ResultFinger = (RequestSavefinger)Req.ReadObject(streamResponse);

            if (_ResultFinger.Token.Status == "OK")
            {
                _Token.Token = _ResultFinger.Token.Token;
                _Token.SessionID = _ResultFinger.Token.SessionID;
                _Token.UserName = _ResultFinger.Token.Usr_login;
                _Token.PasswWord = _ResultFinger.Token.Usr_Password;
                _Token.US_ID = _ResultFinger.Token.US_ID;
                return _ResultFinger;
            }
            else
                return _Result;
        }
        
       /// <summary>
       /// Asks the card service whether an application, identified by issuer id and application id,
       /// exists for the card with the given serial number. The unsigned sizes of the parameters
       /// bound the values a caller can pass: 0 to 65535 for the ids and 0 to 4294967295 for the
       /// serial.
       /// </summary>
       public bool ExistApplication(UInt16 pIss_Id, UInt16 pApp_id, UInt32 pCrd_IntSnr)
        {
            DataContractJsonSerializer Resp = new DataContractJsonSerializer(typeof(RequestCardApplicationId));
            DataContractJsonSerializer ReqExistApplication = new DataContractJsonSerializer(typeof(ApplicationAndToken));
            ApplicationAndToken _Pt = new ApplicationAndToken();
            _Pt.Application = new ApplicationId();
            _Pt.Crd_intSnr = pCrd_IntSnr;
            _Pt.Application.App_id = pApp_id;
            _Pt.Application.Iss_id = pIss_Id;
            _Pt.Token = _Token;
            MemoryStream stream = new MemoryStream();
            ReqExistApplication.WriteObject(stream, _Pt);
            byte[] _Buffer = UploadData(stream.ToArray(), "Cards/WsCards.svc/ExistApplication");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _Response = (RequestCardApplicationId)Resp.ReadObject(streamResponse);
            // Only an "OK" reply is trusted for the Exist flag; any other status returns false. So
            // false means either "not present" or "request not accepted".
            if (_Response.Token.Status == "OK")
            {
                _Token.Token = _Response.Token.Token;
                _Token.SessionID = _Response.Token.SessionID;
                _Token.UserName   = _Response.Token.Usr_login;
                _Token.PasswWord = _Response.Token.Usr_Password;
                _Token.US_ID = _Response.Token.US_ID;
                return _Response.Exist;
            }

            else
                return false;
          
        }

        /// <summary>
        /// Sends only the token and returns the document list from the reply on "OK", or a new
        /// empty list otherwise. Transport and deserialization errors are rethrown.
        /// </summary>
        public List<DocumentsDefs> GetDocuments ()
        {
            List<DocumentsDefs> _Docs = new List<DocumentsDefs>();
            try
            {
                DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(RequestDocumentsDefs));
                DataContractJsonSerializer ReqToken = new DataContractJsonSerializer(typeof(TokenDefs));
                MemoryStream stream = new MemoryStream();
                ReqToken.WriteObject(stream, _Token);
                byte[] _Buffer = UploadData(stream.ToArray(), "Documents/WsDocuments.svc/GetDocuments");
                MemoryStream streamResponse = new MemoryStream(_Buffer);
                var _Documents = (RequestDocumentsDefs)Req.ReadObject(streamResponse);
                // The response type exposes its token as lowercase "token", unlike the "Token"
                // property read by the other methods.
                if (_Documents.token.Status == "OK")
                {
                    _Token.Token = _Documents.token.Token;
                    _Token.SessionID = _Documents.token.SessionID;
                    _Token.UserName = _Documents.token.Usr_login;
                    _Token.PasswWord = _Documents.token.Usr_Password;
                    _Token.US_ID = _Documents.token.US_ID;

                    // The Documents list from the reply is returned without a null check, unlike
                    // the user list in GetUserList.
                    return _Documents.Documents;
                }
                else return _Docs;
            }
            catch (Exception)
            {
                throw;
            }


        }

        /// <summary>
        /// Posts the caller's security-user request with the session token attached, and returns
        /// the reply on "OK" or a new default ResponseSecurityUserDt otherwise. Request and
        /// response are different types, each with its own serializer.
        /// </summary>
        public ResponseSecurityUserDt GetSecurityUserDt(RequestSecurityUserDt pSecurityUser)
        {
            ResponseSecurityUserDt _ResponseResultSDT = new ResponseSecurityUserDt();
            DataContractJsonSerializer Req = new DataContractJsonSerializer(typeof(ResponseSecurityUserDt));
            DataContractJsonSerializer ReqToken = new DataContractJsonSerializer(typeof(RequestSecurityUserDt));
            MemoryStream stream = new MemoryStream();
            RequestSecurityUserDt _RSUDT = pSecurityUser;
            // The token is set on the caller-supplied request just before serialization, matching
            // the other methods that take a prepared request object.
            _RSUDT.Token = _Token;
            ReqToken.WriteObject(stream, _RSUDT);
            byte[] _Buffer = UploadData(stream.ToArray(), "Security/Security.svc/GetSecurityUserDt");
            MemoryStream streamResponse = new MemoryStream(_Buffer);
            var _SecurityResultSDT = (ResponseSecurityUserDt)Req.ReadObject(streamResponse);
            if (_SecurityResultSDT.Token.Status == "OK")
            {
                _Token.Token = _SecurityResultSDT.Token.Token;
                _Token.SessionID = _SecurityResultSDT.Token.SessionID;
                _Token.UserName = _SecurityResultSDT.Token.Usr_login;
                _Token.PasswWord = _SecurityResultSDT.Token.Usr_Password;
                _Token.US_ID = _SecurityResultSDT.Token.US_ID;
                return _SecurityResultSDT;
            }
            else
                return _ResponseResultSDT;

        }
    }    
}
