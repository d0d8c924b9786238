using System;
using CYREVIA.Finger.WSRConnection;
using Mercury.WsCommon;

namespace WsrExample
{
    /// <summary>
    /// Example: logs in to the web service, lists the people whose names begin with a text and
    /// prints the finger status of the first one.
    /// Usage: mono WsrExample.exe http://localhost:8731 admin 1234 A
    /// </summary>
    internal static class Program
    {
        static void Main(string[] args)
        {
            var _Connection = new WsrConnection(args[0]);
            if (!_Connection.Login(args[1], args[2]))
            {
                Console.WriteLine("Login recusado.");
                return;
            }
            var _Users = _Connection.GetUserList(new UserDefine { Name = args[3].ToUpper() });
            foreach (Userlist _User in _Users)
            {
                Console.WriteLine("{0}\t{1}\t{2}\t{3}", _User.usr_id, _User.usr_name, _User.usr_birthdate, _User.usr_namemother);
            }
            if (_Users.Count > 0)
            {
                var _Fingers = _Connection.GetFingerPrint(_Users[0].usr_id).FingerList;
                Console.WriteLine(_Fingers.Count == 0 ? "Digital Nao Cadastrada" : "Digital Cadastrada: dedo " + _Fingers[0].USRF_ID + ", mão " + _Fingers[0].USRFP_HAND);
            }
        }
    }
}
