using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace Security.Tests
{
    /// <summary>
    /// Drives the real forms: reads their controls, calls their handlers, answers their dialogs.
    /// </summary>
    public static class Ui
    {
        private const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

        public static T Get<T>(object pOwner, string pName)
        {
            return (T)pOwner.GetType().GetField(pName, All).GetValue(pOwner);
        }

        public static void Click(object pOwner, string pHandler)
        {
            Call(pOwner, pHandler, null, EventArgs.Empty);
        }

        public static object Call(object pOwner, string pMethod, params object[] pArgs)
        {
            return pOwner.GetType().GetMethod(pMethod, All).Invoke(pOwner, pArgs);
        }

        /// <summary>
        /// Pumps the message loop until the condition holds.
        /// </summary>
        public static void Until(Func<bool> pCondition, int pSeconds = 30)
        {
            DateTime _End = DateTime.Now.AddSeconds(pSeconds);
            while (!pCondition())
            {
                if (DateTime.Now > _End) throw new TimeoutException();
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Answers the next modal dialog that opens (a form or a message box).
        /// </summary>
        public static void OnModal(Action<Form> pAnswer)
        {
            var _Timer = new System.Windows.Forms.Timer { Interval = 100 };
            _Timer.Tick += (s, e) =>
            {
                Form _Modal = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (_Modal != null)
                {
                    _Timer.Stop();
                    pAnswer(_Modal);
                }
            };
            _Timer.Start();
        }
    }
}
