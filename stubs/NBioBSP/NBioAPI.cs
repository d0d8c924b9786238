// STAND-IN for the optical reader SDK NITGEN.SDK.NBioBSP, which cannot be had here. Only the types
// and members that OpticalCollector, OpticalMatcher and FingerMatcher call. There is one reader
// while the sample file named by NBIOBSP_SAMPLE exists; a capture reads that file, VerifyMatch
// compares the bytes of two readings, and the INCITS 378 export and import carry those bytes.
using System;
using System.IO;

namespace NITGEN.SDK.NBioBSP
{
    public class NBioAPI
    {
        public const string SampleVariable = "NBIOBSP_SAMPLE";

        private static string SamplePath
        {
            get { return Environment.GetEnvironmentVariable(SampleVariable); }
        }

        public uint EnumerateDevice(out uint pNumDevice, out short[] pDeviceID)
        {
            bool _Present = !string.IsNullOrEmpty(SamplePath) && File.Exists(SamplePath);
            pNumDevice = _Present ? 1u : 0u;
            pDeviceID = _Present ? new short[] { Type.DEVICE_ID.AUTO } : new short[0];
            return Error.NONE;
        }

        /// <summary>
        /// Always reports success and ignores the device id, whereas the real NBioBSP returns an
        /// error when no reader can be opened.
        /// </summary>
        public uint OpenDevice(short pDeviceID)
        {
            return Error.NONE;
        }

        public uint CloseDevice(short pDeviceID)
        {
            return Error.NONE;
        }

        public uint Capture(out Type.HFIR phFIR, int pTimeout, Type.WINDOW_OPTION pWindowOption)
        {
            phFIR = null;
            uint _Result = Error.DEVICE_NOT_OPENED;
            if (!string.IsNullOrEmpty(SamplePath) && File.Exists(SamplePath))
            {
                phFIR = new Type.HFIR { Data = File.ReadAllBytes(SamplePath) };
                _Result = Error.NONE;
            }
            if (pWindowOption != null && pWindowOption.FinishCallBackInfo != null && pWindowOption.FinishCallBackInfo.CallBackFunction != null)
            {
                var _Param = new Type.WINDOW_CALLBACK_PARAM_1 { Result = _Result };
                pWindowOption.FinishCallBackInfo.CallBackFunction(ref _Param, IntPtr.Zero);
            }
            return _Result;
        }

        public uint GetFIRFromHandle(Type.HFIR phFIR, out Type.FIR pFIR, Type.FIR_FORMAT pFormat)
        {
            pFIR = new Type.FIR { Data = phFIR == null ? null : phFIR.Data };
            return Error.NONE;
        }

        /// <summary>
        /// Two readings match here only when their bytes are identical. The real NBioBSP
        /// VerifyMatch compares fingerprint features, so separate captures of the same finger can
        /// match there.
        /// </summary>
        public uint VerifyMatch(Type.FIR pFIR1, Type.FIR pFIR2, out bool pResult, Type.FIR_PAYLOAD pPayload)
        {
            pResult = pFIR1 != null && pFIR2 != null && pFIR1.Data != null && pFIR2.Data != null
                && ((System.Collections.IStructuralEquatable)pFIR1.Data).Equals(pFIR2.Data, System.Collections.StructuralComparisons.StructuralEqualityComparer);
            return Error.NONE;
        }

        public class Error
        {
            public const uint NONE = 0;
            public const uint DEVICE_NOT_OPENED = 0x0104;
        }

        public class Export
        {
            public Export(NBioAPI pNBioAPI)
            {
            }

            public uint NBioBSPToFDx(Type.FIR pFIR, out EXPORT_DATA pExportData, Type.MINCONV_DATA_TYPE pDataType)
            {
                pExportData = new EXPORT_DATA();
                pExportData.FingerData = new FINGER_DATA[] { new FINGER_DATA { Template = new TEMPLATE_DATA[] { new TEMPLATE_DATA { Data = pFIR.Data } } } };
                return Error.NONE;
            }

            public uint FDxToNBioBSP(byte[] pData, Type.MINCONV_DATA_TYPE pDataType, Type.FIR_PURPOSE pPurpose, out Type.HFIR phFIR)
            {
                phFIR = new Type.HFIR { Data = pData };
                return Error.NONE;
            }

            public class EXPORT_DATA
            {
                public FINGER_DATA[] FingerData;
            }

            public class FINGER_DATA
            {
                public TEMPLATE_DATA[] Template;
            }

            public class TEMPLATE_DATA
            {
                public byte[] Data;
            }
        }

        public class Type
        {
            public class HFIR
            {
                internal byte[] Data;
            }

            public class FIR
            {
                internal byte[] Data;
            }

            public class FIR_PAYLOAD
            {
            }

            public class DEVICE_ID
            {
                public const short AUTO = 255;
            }

            public enum FIR_FORMAT { STANDARD = 1 }
            public enum FIR_PURPOSE { VERIFY = 1 }
            public enum MINCONV_DATA_TYPE { INCITS_378 = 6 }
            public enum WINDOW_STYLE { INVISIBLE = 1 }

            public struct WINDOW_CALLBACK_PARAM_0
            {
            }

            public struct WINDOW_CALLBACK_PARAM_1
            {
                public uint Result;
            }

            public delegate uint WINDOW_CALLBACK_0(ref WINDOW_CALLBACK_PARAM_0 cbParam0, IntPtr userParam);
            public delegate uint WINDOW_CALLBACK_1(ref WINDOW_CALLBACK_PARAM_1 cbParam1, IntPtr userParam);

            public class CALLBACK_INFO_0
            {
                public WINDOW_CALLBACK_0 CallBackFunction;
            }

            public class CALLBACK_INFO_1
            {
                public WINDOW_CALLBACK_1 CallBackFunction;
            }

            public class WINDOW_OPTION
            {
                public uint WindowStyle;
                public uint FingerWnd;
                public CALLBACK_INFO_0 CaptureCallBackInfo;
                public CALLBACK_INFO_1 FinishCallBackInfo;
            }
        }
    }
}
