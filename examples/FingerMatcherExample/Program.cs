using System;
using System.Windows.Forms;
using CYREVIA.Mercury.WebInterface.ActiveX.Finger;

namespace FingerMatcherExample
{
    /// <summary>
    /// Example: does the web page's part for the FingerMatcher control. The page hosts the
    /// control, hands it the stored template in base64 once it is loaded, and reads Valor at the
    /// end. Usage: NBIOBSP_SAMPLE=stubs/NBioBSP/finger1.fir mono FingerMatcherExample.exe BASE64
    /// </summary>
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            var _Matcher = new FingerMatcher();
            var _Page = new Form { Text = "Página", ClientSize = _Matcher.Size };
            _Page.Controls.Add(_Matcher);
            _Page.Shown += (s, e) => _Matcher.Base_Value_ToCompare = args[0];
            _Page.FormClosed += (s, e) => Console.WriteLine("Valor: " + _Matcher.Valor);
            Application.Run(_Page);
        }
    }
}
