using System;
using System.Linq;
using CYREVIA.Finger.FingerReader.DataObject;

namespace CYREVIA.Finger.FingerReader
{
    /// <summary>
    /// Boolean facade over the DLL wrappers. A native 0 becomes true and any other code becomes
    /// false, so the specific error code is not returned. ReadCard and UpdateFinger are the
    /// exceptions and return the raw code.
    /// </summary>
    public static class FingerControl
    {
        /// <summary>
        /// load temmplate
        /// </summary>
        /// <param name="pTemplateFile">file template e:g Template.CfgFinger</param>
        /// <returns>true or false</returns>
        public static bool LoadTemplate(string pTemplateFile)
        {
            try
            {
                // A null or empty path returns false without calling into the native library.
                if (string.IsNullOrEmpty(pTemplateFile))
                {
                    return false; 
                }

                int iRes = CYREVIAMercuryHandleCardDll.LoadTemplateSettings(pTemplateFile);
                if (iRes != 0)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                
                throw;
            }   
        }

        /// <summary>
        /// Open communication betwen terminal device to mercury router
        /// </summary>
        /// <param name="pPort">Port number.</param>
        /// <param name="pBoud">Boud rate.</param>
        /// <param name="pSamIndex">SAM Index used (zero-based).</param>
        /// <param name="pSectSGC">Sector Number to store SGC data.</param>
        /// <param name="pSectGeneral">Sector Number to store General data.</param>
        /// <returns></returns>
        public static bool OpenCommunication(byte pPort, int pBoud, byte pSamIndex, byte? pSectSGC, byte? pSectGeneral)
        {
            try
            {
                int iRes = CYREVIAMercuryHandleCardDll.Init(pPort, pBoud, pSamIndex);
                if (iRes != 0)
                {
                    return false;
                }

                // Sector attributes are set only when both sector numbers are given. If either one
                // is null, MCrd_SetSectorAttributes is not called.
                if (pSectSGC != null && pSectGeneral != null)
                {
                    iRes = CYREVIAMercuryHandleCardDll.MCrd_SetSectorAttributes((byte)pSectSGC, (byte)pSectGeneral);

                    if (iRes != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                
                throw;
            }
            
        }

        /// <summary>
        /// Same as the other overload, but it also opens the CCR device. It returns false if
        /// MCrd_Init, MCrd_InitCCR or the sector setup returns a nonzero code.
        /// </summary>
        public static bool OpenCommunication(byte pPort, int pBoud, byte pSamIndex, byte? pSectSGC, byte? pSectGeneral,
            byte pDeviceType, byte pPort1, byte pPort2)
        {
            try
            {
                int iRes = CYREVIAMercuryHandleCardDll.Init(pPort, pBoud, pSamIndex, pDeviceType, pPort1, pPort2);
                if (iRes != 0)
                {
                    return false;
                }

                if (pSectSGC != null && pSectGeneral != null)
                {
                    iRes = CYREVIAMercuryHandleCardDll.MCrd_SetSectorAttributes((byte)pSectSGC, (byte)pSectGeneral);

                    if (iRes != 0)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch (Exception)
            {

                throw;
            }

        }

        /// <summary>
        /// detect card
        /// </summary>
        /// <param name="pSerialNumber">out uint</param>
        /// <param name="pTagByte">out byte</param>
        /// <returns>true or false</returns>
        public static bool DetectCard(out uint pSerialNumber, out byte pTagByte)
        {
            try
            {
                // When this returns false, both out values are 0 because the wrapper sets them
                // that way on a nonzero result.
                int iRes = CYREVIAMercuryHandleCardDll.DetectCard(out pSerialNumber, out pTagByte);
                if (iRes != 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                
                throw;
            }
       
        }

        /// <summary>
        /// close communication between terminal device and mercury-router
        /// </summary>
        /// <returns>true or false</returns>
        public static bool CloseCommunication()
        {
            try
            {
                int iRes = CYREVIAMercuryHandleCardDll.Close();
                if (iRes != 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                
                throw;
            }

        }



        /// <summary>
        /// Read bio in card(finger id)
        /// </summary>
        /// <param name="pSerialNumber">serial number (from detected case)</param>
        /// <param name="pAppId">default applicatioon id</param>
        /// <param name="pIssId">default issure id</param>
        /// <param name="pVersionBioDate">version bio data</param>
        /// <param name="pBioData">bio data</param>
        /// <param name="pFingerHand">finger index</param>
        /// <param name="pHand">left or right</param>
        /// <param name="pFlagAttributes">flag attributes</param>
        /// <param name="pBioType">biometrik type</param>
        /// <param name="pQtyFinger">total finger in bio data</param>
        /// <param name="pAccuracyGroup">default accuraasy group is 2</param>
        /// <param name="pStatus">default is 0</param>
        /// <param name="pDataSize">bio data size</param>
        /// <returns></returns>
        public static int ReadCard(uint pSerialNumber, ushort pAppId, ushort pIssId, byte pVersionBioDate, ref byte[] pBioData,
            ref byte pFingerHand, ref byte pHand, byte pFlagAttributes, byte pBioType, byte pQtyFinger,
            byte pAccuracyGroup, byte pStatus, ushort pDataSize)
        {
            try
            {
                // Returns the native code rather than a bool. On return, pBioData holds only the
                // DataSize bytes recorded on the card, and pFingerHand holds a finger index from 1
                // to 5, or 0 for an unrecognised mask.
                var iRes = CYREVIAMercuryHandleCardDll.ReadFinger(pSerialNumber,pAppId,pIssId,pVersionBioDate, ref pBioData,
                    ref pFingerHand, ref pHand, pFlagAttributes, pBioType, pQtyFinger, pAccuracyGroup,
                    pStatus, pDataSize);


                return iRes;
            }
            catch (Exception ex)
            {
                
                throw ex;
            }
        }

        public static int UpdateFinger(uint pSerialNumber, ushort pAppId, ushort pIssId, byte pVersionBioDate, byte[] pBioData,
            byte pFingerHand, byte pHand, byte pFlagAttributes, byte pBioType, byte pQtyFinger,
            byte pAccuracyGroup, byte pStatus, ushort pDataSize,ref byte[] pDynamicSectors)
        {
            try
            {
                // Returns the native code. pFingerHand must be a finger index from 1 to 5 to be
                // written as a finger. pDynamicSectors is replaced by a new 9-byte buffer filled
                // by the native call.
                int iRes = CYREVIAMercuryHandleCardDll.UpdateFinger(pSerialNumber, pAppId, pIssId, pVersionBioDate, pBioData,
                              pFingerHand, pHand, pFlagAttributes, pBioType, pQtyFinger,
                              pAccuracyGroup, pStatus, pDataSize, ref pDynamicSectors);


                return iRes;
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        public static CYREVIAMercuryHandleCardDll.TMCrdDataCardSimple LoadCard(uint pSerialNumber, byte pTagType, byte pVersionDataCard)
        {
            CYREVIAMercuryHandleCardDll.TMCrdDataCardSimple _mCrdDataCardSimple = new CYREVIAMercuryHandleCardDll.TMCrdDataCardSimple();
            try
            {
                // The result carries no success flag; a failed read throws an ExternalException
                // with the native code.
                _mCrdDataCardSimple = CYREVIAMercuryHandleCardDll.LoadCard(pSerialNumber, pTagType, pVersionDataCard);

                return _mCrdDataCardSimple;
            }
            catch (Exception)
            {
                
                throw;
            }
        }

        /// <summary>
        /// The implicit values are Optical 1, Thermic 2 and Certis 3. Inserting a member before the
        /// end shifts the later values.
        /// </summary>
        public enum BioType
        {
            Optical = 0x01,
            Thermic,
            Certis,
        }
        }
    }
