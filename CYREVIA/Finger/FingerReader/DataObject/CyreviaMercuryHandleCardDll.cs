/*
 * Wraps a native card library: the raw P/Invoke entry points come first, then managed wrappers
 * that copy structures and strings into unmanaged memory, call the native function and copy
 * results back. The second Init overload runs MCrd_Init and then MCrd_InitCCR, but only if the
 * first returned 0. DetectCard yields the serial number and tag byte that LoadCard, ReadFinger and
 * UpdateFinger take as input. The Pack = 1 structs are byte-exact copies of native layouts, so
 * field order and array sizes must not change. A finger index travels to the card as a single-bit
 * mask and is turned back into an index on read.
 */
using System;
using System.Runtime.InteropServices;

namespace CYREVIA.Finger.FingerReader.DataObject
{
    /// <summary>
    /// P/Invoke declarations for CyreviaMercuryHandleCard.dll plus thin wrappers over them. Init,
    /// DetectCard and FingerControl treat a native return of 0 as the only success value.
    /// </summary>
    public static class CYREVIAMercuryHandleCardDll
    {
        /// Return Type: int
        ///pPort: BYTE->unsigned char
        ///pBoud: int
        ///pSAMIndex: BYTE->unsigned char
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_Init", CallingConvention = CallingConvention.StdCall)]
        public static extern int MCrd_Init(byte pPort, int pBoud, byte pSAMIndex);

        /// Return Type: int
        ///pDeviceType: BYTE->unsigned char
        ///pPort1: BYTE->unsigned char
        ///pPort2: BYTE->unsigned char
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_InitCCR", CallingConvention = CallingConvention.StdCall)]
        public static extern int MCrd_InitCCR(byte pDeviceType, byte pPort1, byte pPort2);


        /// Return Type: int
        ///pSectSGC: BYTE->unsigned char
        ///pSectGeneral: BYTE->unsigned char
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_SetSectorAttributes", CallingConvention = CallingConvention.StdCall)]
        public static extern int MCrd_SetSectorAttributes(byte pSectSGC, byte pSectGeneral);


        /// Return Type: int
        ///pSerialNumber: unsigned int*
        ///pTagByte: BYTE*
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_DetectCard", CallingConvention = CallingConvention.StdCall)]
        public static extern unsafe int MCrd_DetectCard(uint* pSerialNumber, byte* pTagByte);


        /// Return Type: int
        ///pTemplateFile: char*
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_LoadTemplateSettings", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int MCrd_LoadTemplateSettings(global::System.IntPtr pTemplateFile);


        /// Return Type: int
        ///pSerialNumber: int->unsigned int
        ///pTagByte: BYTE->unsigned char
        ///VersionDataCard: BYTE->unsigned char
        ///pDataCard: voidPtr
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_ReadBaseCards")]
        public static extern int MCrd_ReadBaseCards(int pSerialNumber, byte pTagByte, byte VersionDataCard, [Out] [MarshalAs(UnmanagedType.AsAny)] object pDataCard);


        /// Return Type: int
        ///pSerialNumber: unsigned int
        ///pIssId: unsigned short
        ///pAppId: unsigned short
        ///pVersionBioData: BYTE->unsigned char
        ///pPtrBiodata: PTCrdBiometricData
        ///pFlagAttributes: BYTE->unsigned char
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_UpdateFinger", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int MCrd_UpdateFinger(uint pSerialNumber, ushort pIssId, ushort pAppId, byte pVersionBioData, [In] global::System.IntPtr pPtrBiodata, byte pFlagAttributes);

        /// Return Type: int
        ///pSerialNumber: unsigned int
        ///pIssId: unsigned short
        ///pAppId: unsigned short
        ///pVersionBioData: BYTE->unsigned char
        ///pPtrBiodata: PTCrdBiometricData
        ///pFlagAttributes: BYTE->unsigned char
        ///pSector: PTBioDynSectorData
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_UpdateFingerEx", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int MCrd_UpdateFingerEx(uint pSerialNumber, ushort pIssId, ushort pAppId, byte pVersionBioData, [In] global::System.IntPtr pPtrBiodata, byte pFlagAttributes, [In] global::System.IntPtr pSector);


        /// Return Type: int
        ///pSerialNumber: unsigned int
        ///pIssId: unsigned short
        ///pAppId: unsigned short
        ///pVersionBioData: BYTE->unsigned char
        ///pPtrBiodata: PTCrdBiometricData
        ///pFlagAttributes: BYTE->unsigned char
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_ReadFinger", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern int MCrd_ReadFinger(uint pSerialNumber, ushort pIssId, ushort pAppId, byte pVersionBioData, global::System.IntPtr pPtrBiodata, byte pFlagAttributes);

        /// Return Type: int
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_Close")]
        public static extern int MCrd_Close();


        /// Return Type: int
        ///pSerialNumber: unsigned int*
        ///pTagByte: BYTE->unsigned char
        ///VersionDataCard: BYTE->unsigned char
        ///pDataCard: PTMCrdDataCardSimple
        [DllImport("CyreviaMercuryHandleCard.dll", EntryPoint = "MCrd_ReadSimpleCard")]
        public static extern unsafe int MCrd_ReadSimpleCard(uint* pSerialNumber, byte pTagByte, byte VersionDataCard, [Out] global::System.IntPtr pDataCard);


        /// <summary>
        /// Passes the native close code through unchanged, and lets any exception from the call
        /// reach the caller.
        /// </summary>
        public static int Close()
        {
            int iRes = 0;
            try
            {
                iRes = MCrd_Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;
        }

        /// <summary>
        /// Returns the native code as is; callers such as FingerControl.OpenCommunication treat
        /// only 0 as success.
        /// </summary>
        public static int Init(byte pPort, int pBoud, byte pSAMIndex)
        {
            int iRes = 0;
            try
            {
                iRes = MCrd_Init(pPort, pBoud, pSAMIndex);
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;

        }

        /// <summary>
        /// Returns the code of the first step that fails: if MCrd_Init returns 5, then 5 comes back
        /// and MCrd_InitCCR is never called. Otherwise the InitCCR code is returned.
        /// </summary>
        public static int Init(byte pPort, int pBoud, byte pSAMIndex, byte pDeviceType, byte pPort1, byte pPort2)
        {
            int iRes = 0;
            try
            {
                iRes = MCrd_Init(pPort, pBoud, pSAMIndex);
                if (iRes == 0)
                {
                    iRes = MCrd_InitCCR(pDeviceType, pPort1, pPort2);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;

        }



        /// <summary>
        /// Serial number and tag byte reach the caller only when the native call returns 0. On any
        /// other code both are zeroed, so a failed detect never hands out half-written values.
        /// </summary>
        public unsafe static int DetectCard(out uint pSerialNumber, out byte pTagByte)
        {
            int iRes = 0;
            // C# requires out parameters to be assigned before a normal return, so both start at
            // 0.
            pSerialNumber = 0;
            pTagByte = 0;
            try
            {
                byte b;
                uint u;
                // Taking the address of locals needs no fixed block, because stack locals cannot
                // be moved by the garbage collector.
                iRes = MCrd_DetectCard(&u, &b);

                if (iRes == 0)
                {
                    pSerialNumber = u;
                    pTagByte = b;

                }
                else
                {
                    pSerialNumber = 0;
                    pTagByte = 0;


                }

            }
            catch (Exception ex)
            {

                throw ex;
            }

            return iRes;
        }
        /// <summary>
        /// Unlike the other wrappers, this one turns any exception into -1, so a -1 result can mean
        /// either a native -1 or a failed call or marshal. Its import sets no calling convention
        /// and marshals pDataCard by the object's runtime type (AsAny).
        /// </summary>
        public static int ReadBaseCards(int pSerialNumber, byte pTagByte, byte VersionDataCard, [Out] [MarshalAs(UnmanagedType.AsAny)] object pDataCard)
        {
            int iRes = 0;
            try
            {
                iRes = MCrd_ReadBaseCards(pSerialNumber, pTagByte, VersionDataCard, pDataCard);
            }
            catch
            {
                iRes = -1;
            }
            return iRes;
        }

        /// <summary>
        /// The import takes a raw pointer, so the path is copied into an ANSI buffer on the
        /// unmanaged heap first. A null path would become IntPtr.Zero, and
        /// FingerControl.LoadTemplate rejects null and empty names before calling.
        /// </summary>
        public static int LoadTemplateSettings(string pTemplateFile)
        {
            int iRes = -99999;
            IntPtr ptrPath = System.IntPtr.Zero;
            try
            {
                ptrPath = Marshal.StringToHGlobalAnsi(pTemplateFile);
               

                iRes = MCrd_LoadTemplateSettings(ptrPath);
                // The ANSI buffer is released only after the native call has returned, since the
                // native side reads the path through this pointer.
                Marshal.FreeHGlobal(ptrPath);

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;

        }

        /// <summary>
        /// Builds a TCrdBiometricData from the arguments, copies it to unmanaged memory and calls
        /// MCrd_UpdateFingerEx with a pinned 9-byte sector buffer. The wrapper takes pAppId before
        /// pIssId, but the native call receives pIssId first. Positional callers must follow this
        /// wrapper's order.
        /// </summary>
        public static int UpdateFinger(uint pSerialNumber, ushort pAppId, ushort pIssId, byte pVersionBioDate,
            byte[] pBioData, byte pFingerHand, byte pHand, byte pFlagAttributes, byte pBioType, byte pQtyFinger,
            byte pAccuracyGroup, byte pStatus, ushort pDataSize, ref byte[] pDynamicSectors)
        {
            IntPtr ptrSectors = System.IntPtr.Zero;
            TCrdBiometricData bioData;
            int iRes = -99999;
            try
            {
                // Whatever the caller passed is discarded. The caller's ref ends up pointing at a
                // fresh 9-byte zeroed array, which is the buffer handed to the native call.
                pDynamicSectors = null;

                System.Array.Resize(ref pDynamicSectors, 9);
                // Embedded ByValArray fields must have exactly SizeConst elements, or
                // StructureToPtr throws. Resizing pads short data with zeros and truncates data
                // over 1024 bytes, so a 500-byte template becomes 500 data bytes plus 524 zeros.
                // The caller's array is left as it was, because pBioData is not ref.
                System.Array.Resize(ref pBioData, 1024);
                bioData = new TCrdBiometricData();

                bioData.BioType = pBioType;
                bioData.QtyFinger = pQtyFinger;
                // Finger index to bit mask: 3 becomes 4, 5 becomes 16, and any value outside 1..5
                // becomes 0.
                bioData.HandFingers = ConvertToBitValue(pFingerHand);
                bioData.Hand = pHand;
                bioData.AccuracyGroup = pAccuracyGroup;
                bioData.Status = pStatus;
                bioData.DataSize = pDataSize;
                bioData.Data = pBioData;
                // Must be exactly 10 elements to match its SizeConst. It is sent as zeros.
                bioData.QualityHistogram = new byte[10];

                // With Pack = 1 there is no padding, so the block is the plain sum of the field
                // sizes: 1054 bytes.
                var intLengthBioData = Marshal.SizeOf(typeof(TCrdBiometricData)); //get size of bioData
                var ptrBiodata = Marshal.AllocHGlobal(intLengthBioData);
                Marshal.StructureToPtr(bioData, ptrBiodata, true);


                unsafe
                {

                    // Pinning keeps the garbage collector from moving the sector array while
                    // native code writes through the pointer. The pointer is only valid inside
                    // this block.
                    fixed (byte* unsafePtrSectors = pDynamicSectors)
                    {
                        ptrSectors = (IntPtr)unsafePtrSectors;

                        iRes = MCrd_UpdateFingerEx(pSerialNumber, pIssId, pAppId, pVersionBioDate, ptrBiodata,
                            pFlagAttributes, ptrSectors);
                    }
                }
                // Freed only after the native call has returned, since the native side reads the
                // struct from this block.
                Marshal.FreeHGlobal(ptrBiodata);


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;

        }

        /// <summary>
        /// Passes a zeroed struct for the native call to fill, then copies the fields back. Only
        /// pBioData, pFingerHand and pHand are ref, so only those reach the caller. pDataSize is
        /// used here to trim the data. The copy-back runs whatever iRes is, so callers should check
        /// the returned code first.
        /// </summary>
        public static int ReadFinger(uint pSerialNumber, ushort pAppId, ushort pIssId, byte pVersionBioDate,
            ref byte[] pBioData, ref byte pFingerHand, ref byte pHand, byte pFlagAttributes, byte pBioType,
            byte pQtyFinger, byte pAccuracyGroup, byte pStatus, ushort pDataSize)
        {
            TCrdBiometricData bioData;
            int iRes = -99999;
            try
            {
                bioData = new TCrdBiometricData();

                var intLengthBioData = Marshal.SizeOf(typeof(TCrdBiometricData)); //get size of bioData
                var ptrBiodata = Marshal.AllocHGlobal(intLengthBioData);
                Marshal.StructureToPtr(bioData, ptrBiodata, true);
                iRes = MCrd_ReadFinger(pSerialNumber, pIssId, pAppId, pVersionBioDate, ptrBiodata,
                pFlagAttributes);
                // PtrToStructure builds a new managed struct from the filled block, including a
                // new 1024-byte Data array.
                bioData =
                    (TCrdBiometricData) Marshal.PtrToStructure(ptrBiodata, typeof (TCrdBiometricData));
                Marshal.FreeHGlobal(ptrBiodata);

                pBioType = bioData.BioType;
                pQtyFinger = bioData.QtyFinger;
                // Bit mask back to index: 8 becomes 4. A value that is not exactly one of the five
                // bits, such as 3, becomes 0.
                pFingerHand = ConvertToValueBit(bioData.HandFingers);
                pHand = bioData.Hand;
                pAccuracyGroup = bioData.AccuracyGroup;
                pStatus = bioData.Status;
                pDataSize = bioData.DataSize;
                pBioData = bioData.Data;
                // Trims the fixed 1024-byte buffer to the reported size, so DataSize 498 keeps
                // bytes 0 to 497. A size over 1024 would pad with zeros.
                System.Array.Resize(ref pBioData, pDataSize);


            }
            catch (Exception ex)
            {
                throw ex;
            }

            return iRes;

        }

        /// <summary>
        /// Copies an empty TMCrdDataCardSimple into unmanaged memory, lets MCrd_ReadSimpleCard fill
        /// it, and reads it back. The struct is returned only when the native code is 0.
        /// </summary>
        public static TMCrdDataCardSimple LoadCard(uint pSerialNumber, byte pTagType, byte pVersionDataCard)
        {
            var _mCrdDataCardSimple = new TMCrdDataCardSimple();
            var ptrBiodata = IntPtr.Zero;

            TMCrdDataCardSimple dataCardSimple = new TMCrdDataCardSimple();
            try
            {
                dataCardSimple = new TMCrdDataCardSimple();

                // Pack = 1 layout: 15 header bytes plus 40 application entries of 21 bytes each,
                // 855 bytes in all.
                var intLengthBioData = Marshal.SizeOf(typeof(TMCrdDataCardSimple)); //get size of bioData
                ptrBiodata = Marshal.AllocHGlobal(intLengthBioData);

                Marshal.StructureToPtr(dataCardSimple , ptrBiodata, true);
                int iRes;
                unsafe
                {
                    // pSerialNumber is a by-value parameter, so its address can be taken without
                    // pinning. Anything the native side writes through it stays in this local copy
                    // and never reaches the caller.
                    iRes = MCrd_ReadSimpleCard(&pSerialNumber, pTagType, pVersionDataCard, ptrBiodata);

                }

                dataCardSimple =
                     (TMCrdDataCardSimple)Marshal.PtrToStructure(ptrBiodata,
                        typeof(TMCrdDataCardSimple));
                Marshal.FreeHGlobal(ptrBiodata);
                // A failed read has no card data to give, so the native code is thrown.
                if (iRes != 0) throw new ExternalException("MCrd_ReadSimpleCard", iRes);

              _mCrdDataCardSimple = dataCardSimple;
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return _mCrdDataCardSimple;

        }

        /// <summary>
        /// Maps finger index n in 1..5 to the single bit 1 &lt;&lt; (n - 1). Every other input
        /// gives 0, which ReadFinger's reverse mapping also returns for unknown masks.
        /// </summary>
        private static byte ConvertToBitValue(byte pFingerHand)
        {
            byte b = 0;
            switch (pFingerHand)
            {
                case 1:
                    b = 1;
                    break;
                case 2:
                    b = 2;
                    break;
                case 3:
                    b = 4;
                    break;
                case 4:
                    b = 8;
                    break;
                case 5:
                    b = 16;
                    break;
      
            }
            
            return b;
        }

        /// <summary>
        /// Exact inverse of ConvertToBitValue for the five single-bit masks. Any other byte maps to
        /// 0.
        /// </summary>
        private static byte ConvertToValueBit(byte pFingerHand)
        {
            byte b = 0;
            switch (pFingerHand)
            {
                case 1:
                    b = 1;
                      break;
                case 2:
                    b = 2;
                      break;
                case 4:
                    b = 3;
                      break;
                case 8:
                    b = 4;
                      break;
                case 16:
                    b = 5;
                      break;
      
            }
            
            return b;
        }


        /// <summary>
        /// Field order and Pack = 1 fix the byte offsets the native side expects: DataSize sits at
        /// offset 6 and Data at offset 8. Both arrays must keep their SizeConst lengths when
        /// marshalled.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TCrdBiometricData
        {
            public Byte BioType;
            public Byte QtyFinger;
            public Byte HandFingers;
            public Byte Hand;
            public Byte AccuracyGroup;
            public Byte Status;
            public UInt16 DataSize;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public Byte[] Data;
            public Byte NFIQ;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public Byte[] QualityHistogram;
            public UInt16 StartDate;
            public UInt16 ValidityDate;
            public Byte ContigencyId;
            public UInt16 DateLastUse;
            public UInt16 TimeLastUse;
            public Byte DayCounter;
            public Byte WeekCounter;
        }


        /// <summary>
        /// Each entry packs to 21 bytes with no padding. That size, times 40, sets the size of
        /// TMCrdDataCardSimple.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TMCrdApplicationSimpleData
        {
            public UInt16 Issuer;
            public UInt16 AppID;
            public byte Status;
            public UInt16 RSN;
            public UInt16 TSN;
            public Int32 BalanceA;
            public Int32 BalanceB;
            public Int32 TotalBalance;
        }


        /// <summary>
        /// AppList is marshalled inline as exactly 40 entries. Whether all of them hold valid data
        /// is not visible from this code.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TMCrdDataCardSimple
        {
            public UInt16 Issuer;
            public UInt16 CardDesign;
            public UInt32 CardSnr;
            public Byte ChkDig;
            public Byte CardStatus;
            public UInt32 SGC;
            public Byte AppQty;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
            public TMCrdApplicationSimpleData[] AppList;
        }
    }
}
