/*
 * Native scanner record laid out sequentially, so marshaling copies its fields in declared order.
 */
using System.Runtime.InteropServices;

namespace galnerix.Fingerprint
{
	//
	// The structure that represents fingerprint scanner information.
	//
	[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
	internal struct _ScannerInfoStruct
	{
		/// <summary>
		/// Fixed 64-element inline array, one byte per char under the Ansi charset.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
		internal char[] Name;
		internal int Model;
		internal int ImpressionType;
		internal int TypeID;
		internal int CertificationCode;
	};
}
