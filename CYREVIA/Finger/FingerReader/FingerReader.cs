using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CYREVIA.Finger.FingerReader
{
    /// <summary>
    /// Invocación
    /// </summary>
    public delegate void InvokeMethod(bool pSuccess);
    
    /// <summary>
    /// Invocación
    /// </summary>
    public delegate void InvokeMethod_WithoutParameter();

    /// <summary>
    /// Sensor térmico
    /// </summary>
    public class ThermicCollector
    {
        #region DllImport
        // -------------------------------------------
        // Operaciones del módulo para dll en C/C++ //
        // -------------------------------------------
        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "ResetModule")]
        private static extern Int32 inner_ResetModule();
        
        /// <summary>
        /// Strings are marshaled as ANSI by default, so the file name and the PIN go to the module
        /// in the system code page.
        /// </summary>
        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "GetImage")]
        private static extern IntPtr inner_GetImage(string filename);
        
        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "Connect")]
        private static extern IntPtr inner_Connect(IntPtr pNotificationHandle);

        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "VerifyUser")]
        private static extern IntPtr inner_VerifyUser(Byte[] pTemplate, Int32 pFinger);

        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "Disconnect")]
        private static extern void inner_Disconnect();

        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "EnrollUser")]
        private static extern IntPtr inner_EnrollUser(Int32 pFinger);

        [DllImport("CYREVIA.Finger.BIOModule.dll", EntryPoint = "AuthenticateAdmin")]
        private static extern Int32 inner_VerifyPIN(string pPIN);
        #endregion

        // --------------//
        // Propiedades //
        // --------------//
        #region Propiedades

        // ---------------------------
        // Enumeraciones - definición
        // ---------------------------
        /// <summary>
        /// Lista de huellas permitidas
        /// </summary>
        public enum Finger
        {
            /// <summary>
            /// These values are passed as Int32 to EnrollUser and VerifyUser. Nothing here checks
            /// that a number is in the range 0 to 10.
            /// </summary>
            UNKNOWN_FINGER = 0,
            RIGHT_THUMB = 1,
            RIGHT_INDEX = 2,
            RIGHT_MIDDLE = 3,
            RIGHT_RING = 4,
            RIGHT_LITTLE = 5,
            LEFT_THUMB = 6,
            LEFT_INDEX = 7,
            LEFT_MIDDLE = 8,
            LEFT_RING = 9,
            LEFT_LITTLE = 10,
        };

        #endregion

        // -----------//
        // Métodos //
        // -----------//
        #region Métodos

        /// <summary>
        /// Inicialización - verificación de conexión
        /// </summary>
        /// <param name="pNotificationHandle">Objeto a notificar</param>
        /// <returns>Cadena con el status de la operación</returns>
        public static string Connect(System.IntPtr pNotificationHandle)
        {
            // The native pointer is read as an ANSI string and not freed here; a null pointer
            // gives a null string.
            return Marshal.PtrToStringAnsi(inner_Connect(pNotificationHandle));
        }

        /// <summary>
        /// Verificación de plantilla
        /// </summary>
        /// <param name="pTemplate">Arreglo de bytes del template</param>
        /// <param name="pFinger">Huella</param>
        /// <returns>El string con el resultado de la operación</returns>
        public static string VerifyUser(Byte[] pTemplate, Int32 pFinger)
        {
            return Marshal.PtrToStringAnsi(inner_VerifyUser(pTemplate, pFinger));
        }

        /// <summary>
        /// Desconexión
        /// </summary>
        public static void Disconnect()
        {
            inner_Disconnect();
        }

        /// <summary>
        /// Registro de usuario
        /// </summary>
        /// <param name="pFinger">Huella</param>
        /// <returns>Resultado de la operación</returns>
        public static string EnrollUser(Int32 pFinger)
        {
            return Marshal.PtrToStringAnsi(inner_EnrollUser(pFinger));
        }

        /// <summary>
        /// Extrae el template del resultado de la operación de Registro
        /// </summary>
        /// <param name="pEnrollResult">Resultado de la operación de Registro</param>
        /// <returns>Arreglo de bytes con la plantilla a registrar</returns>
        public static byte[] ExtractTemplate(string pEnrollResult)
        {
            // Reads a '|'-separated list of decimal numbers into a 192-byte template; fields past
            // the 192nd are ignored. For example "12|0|255|…" gives {12, 0, 255, …}.
            byte[] tempData = new byte[192];

            // Fewer than 192 fields throws IndexOutOfRangeException, a non-numeric field throws
            // FormatException, and a null input throws NullReferenceException. The cast keeps only
            // the low byte, so 256 becomes 0.
            for (int i = 0; i < 192; i++)
                tempData[i] = (byte)Convert.ToInt32((pEnrollResult.Split(new char[] { '|' }))[i]);

            return tempData;
        }

        /// <summary>
        /// Verificación de password de administrador
        /// </summary>
        /// <param name="pPin">PIN del admin (iButton).  "Nada" en el caso de la huella</param>
        /// <returns>Código de resultado devuelto por el módulo</returns>
        public static int VerifyPIN(String pPin)
        {
            // The module's code is returned unchanged; its meaning is defined by the module.
            return  inner_VerifyPIN(pPin);
        }

        /// <summary>
        /// Extrae la imagen de la huella del cliente
        /// </summary>
        /// <param name="filename">Nombre del archivo de la imagen</param>
        /// <returns>Cadena con el resultado de la operación, o "ERROR" si falla la llamada</returns>
        public static string GetImage(string filename)
        {
            // DLL load or entry-point failures come back as "ERROR" only here; the other wrappers
            // let those exceptions reach the caller.
            try
            {
                System.IntPtr result = inner_GetImage(filename);
                return Marshal.PtrToStringAnsi(result);
            }
            catch (Exception) { return "ERROR"; }
        }

        public static int ResetModule()
        {
            return inner_ResetModule();
        }

        #endregion
    }
}
