/*
 * Data contracts sent as JSON between the client and the web service, plus a helper that turns a
 * list into a DataTable. Call classes carry a TokenDefs beside their arguments, and most Request
 * classes carry back a LoginDefs whose Status and Token come with the payload. No DataMember sets
 * a Name, so each property name, with its exact case and spelling, is the JSON key that both sides
 * must share.
 */
namespace Mercury.WsCommon
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Runtime.Serialization;

    /// <summary>
    /// Contract classes of the web service, shared by WsrConnection and the service. Each carries
    /// only the members that the callers read or write.
    /// </summary>
    [DataContract]
    public class LoginDefs
    {
        [DataMember] public string Status { get; set; }
        /// <summary>
        /// In the server shown here, a call is accepted only when SessionID names a session and
        /// Token equals that session's latest token. Each accepted call issues a new token, so a
        /// caller must resend the Token from the most recent answer.
        /// </summary>
        [DataMember] public string Token { get; set; }
        [DataMember] public string SessionID { get; set; }
        [DataMember] public string Usr_login { get; set; }
        [DataMember] public string Usr_Password { get; set; }
        [DataMember] public int US_ID { get; set; }
    }

    [DataContract]
    public class TokenDefs
    {
        [DataMember] public string Token { get; set; }
        [DataMember] public string SessionID { get; set; }
        [DataMember] public string UserName { get; set; }
        /// <summary>
        /// Spelled PasswWord, and that spelling is the JSON key the server reads the password from,
        /// so changing it on one side alone breaks login.
        /// </summary>
        [DataMember] public string PasswWord { get; set; }
        [DataMember] public int US_ID { get; set; }
    }

    [DataContract]
    public class ContingencyDefs
    {
    }

    [DataContract]
    public class RequestContingencyDefs
    {
        [DataMember] public LoginDefs Token { get; set; }
        /// <summary>
        /// ContingencyDefs has no members, so each entry serializes as an empty object and only the
        /// count of entries carries information.
        /// </summary>
        [DataMember] public List<ContingencyDefs> Contingency { get; set; }
    }

    [DataContract]
    public class UserDefine
    {
        [DataMember] public int Id { get; set; }
        [DataMember] public string Name { get; set; }
    }

    [DataContract]
    public class TokenAndUserDefine
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public UserDefine User { get; set; }
    }

    [DataContract]
    public class Userlist
    {
        [DataMember] public int usr_id { get; set; }
        [DataMember] public string usr_name { get; set; }
        [DataMember] public string usr_birthdate { get; set; }
        [DataMember] public string usr_namemother { get; set; }
    }

    [DataContract]
    public class RequestUserList
    {
        [DataMember] public LoginDefs Token { get; set; }
        [DataMember] public List<Userlist> Users { get; set; }
    }

    [DataContract]
    public class TokenAndUsr_ID
    {
        [DataMember] public TokenDefs Token { get; set; }
        /// <summary>
        /// USR_ID differs in case from Userlist.usr_id, and the JSON serializer matches keys by
        /// exact case, so these are two distinct keys.
        /// </summary>
        [DataMember] public int USR_ID { get; set; }
    }

    [DataContract]
    public class TokenAndUsr_ID_So_id
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public int USR_ID { get; set; }
        [DataMember] public int SO_ID { get; set; }
    }

    [DataContract]
    public class Fingers
    {
        [DataMember] public int USRF_ID { get; set; }
        [DataMember] public string USRFP_HAND { get; set; }
        /// <summary>
        /// DataContractJsonSerializer writes a byte array as a JSON array of numbers, not as
        /// base64, so a template of n bytes travels as n numbers.
        /// </summary>
        [DataMember] public byte[] USRFP_FINGERPRINT { get; set; }
    }

    [DataContract]
    public class RequestFingers
    {
        [DataMember] public LoginDefs Token { get; set; }
        /// <summary>
        /// The initializer runs only for objects built with new. The data contract serializer skips
        /// constructors, so a deserialized answer whose JSON lacks FingerList has it null.
        /// </summary>
        [DataMember] public List<Fingers> FingerList { get; set; } = new List<Fingers>();
    }

    [DataContract]
    public class SystemParameters
    {
        [DataMember] public string Sp_Type { get; set; }
        [DataMember] public string Sp_Code { get; set; }
    }

    [DataContract]
    public class SystemParameterAndToken
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public SystemParameters Parameter { get; set; }
    }

    [DataContract]
    public class RequestSystemParameters
    {
        [DataMember] public LoginDefs Token { get; set; }
    }

    [DataContract]
    public class SecurityRest
    {
        [DataMember] public int SO_OBJECTID { get; set; }
        [DataMember] public int SRD_ITEM { get; set; }
    }

    [DataContract]
    public class SecurityRestAndToken
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public SecurityRest SecurityRestItem { get; set; }
    }

    [DataContract]
    public class RequestSecurityRest
    {
        [DataMember] public LoginDefs Token { get; set; }
    }

    [DataContract]
    public class FingerPrintAccuracyxUsr
    {
    }

    [DataContract]
    public class RequestFingerPrintAccuracyxUsr
    {
        [DataMember] public LoginDefs Token { get; set; }
        /// <summary>
        /// As with FingerList, this is empty when built with new but can be null after
        /// deserialization.
        /// </summary>
        [DataMember] public List<FingerPrintAccuracyxUsr> FingerAccuracyList { get; set; } = new List<FingerPrintAccuracyxUsr>();
    }

    [DataContract]
    public class ApplicationId
    {
        [DataMember] public UInt16 Iss_id { get; set; }
        [DataMember] public UInt16 App_id { get; set; }
    }

    [DataContract]
    public class CardxAppStructsandToken
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public UInt32 Crd_intSnr { get; set; }
        [DataMember] public ApplicationId Application { get; set; }
    }

    [DataContract]
    public class RequestCardsxappstructs
    {
        [DataMember] public LoginDefs Token { get; set; }
    }

    [DataContract]
    public class SaveFingerAndToken
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public int USR_ID { get; set; }
        [DataMember] public int USRF_ID { get; set; }
        [DataMember] public string USRFP_HAND { get; set; }
        [DataMember] public byte[] USRFP_FINGERPRINT { get; set; }
    }

    [DataContract]
    public class RequestSavefinger
    {
        [DataMember] public LoginDefs Token { get; set; }
    }

    [DataContract]
    public class ApplicationAndToken
    {
        [DataMember] public TokenDefs Token { get; set; }
        [DataMember] public UInt32 Crd_intSnr { get; set; }
        [DataMember] public ApplicationId Application { get; set; }
    }

    [DataContract]
    public class RequestCardApplicationId
    {
        [DataMember] public LoginDefs Token { get; set; }
        /// <summary>
        /// True when the server shown holds a saved card application whose Crd_intSnr, Iss_id and
        /// App_id all equal those of the ApplicationAndToken sent.
        /// </summary>
        [DataMember] public bool Exist { get; set; }
    }

    [DataContract]
    public class DocumentsDefs
    {
    }

    [DataContract]
    public class RequestDocumentsDefs
    {
        /// <summary>
        /// Lowercase token, unlike every other Token here, so it is a separate JSON key, and a
        /// reader of Token finds nothing in this answer.
        /// </summary>
        [DataMember] public LoginDefs token { get; set; }
        [DataMember] public List<DocumentsDefs> Documents { get; set; }
    }

    [DataContract]
    public class RequestSecurityUserDt
    {
        [DataMember] public TokenDefs Token { get; set; }
    }

    [DataContract]
    public class ResponseSecurityUserDt
    {
        [DataMember] public LoginDefs Token { get; set; }
    }

    public static class Converts
    {
        /// <summary>
        /// Turns a list into a DataTable with one column per public property of T.
        /// </summary>
        public static DataTable ConvertTo<T>(IList<T> pList)
        {
            DataTable _Table = new DataTable(typeof(T).Name);
            // TypeDescriptor gives the public properties, which for these contract classes are
            // exactly their DataMember properties.
            PropertyDescriptorCollection _Properties = TypeDescriptor.GetProperties(typeof(T));
            foreach (PropertyDescriptor _Property in _Properties)
            {
                // A DataTable column cannot be typed Nullable<T>, so an int? property gives an
                // Int32 column, and its missing values are stored as DBNull.
                _Table.Columns.Add(_Property.Name, Nullable.GetUnderlyingType(_Property.PropertyType) ?? _Property.PropertyType);
            }
            // An empty list gives a table with columns but no rows; a null list throws at this
            // foreach.
            foreach (T _Item in pList)
            {
                DataRow _Row = _Table.NewRow();
                foreach (PropertyDescriptor _Property in _Properties)
                {
                    // A DataRow rejects plain null, so null property values, such as null strings
                    // or lists, are written as DBNull.Value.
                    _Row[_Property.Name] = _Property.GetValue(_Item) ?? DBNull.Value;
                }
                _Table.Rows.Add(_Row);
            }
            return _Table;
        }
    }
}
