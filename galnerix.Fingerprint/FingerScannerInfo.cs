using System;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// High level scanner information object
	/// </summary>
	public class FingerScannerInfo
	{
		private string _name;
		/// <summary>
		/// Enum-typed properties are stored as plain ints, so any numeric value round-trips without
		/// validation.
		/// </summary>
		private int _model;
		private int _impressionType;
		private int _typeID;
		private int _certificationCode;

		/// <summary>
		/// Gets or sets the name of the scanner
		/// </summary>
		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		/// <summary>
		/// Gets or sets the scanner model
		/// </summary>
		public FingerScannerModel Model
		{
			get
			{
				return (FingerScannerModel)_model;
			}
			set
			{
				_model = (int)value;
			}
		}

		/// <summary>
		/// Gets or sets the scanner impression type
		/// </summary>
		public FingerImpressionType ImpressionType
		{
			get
			{
				return (FingerImpressionType)_impressionType;
			}
			set
			{
				_impressionType = (int)value;
			}
		}

		/// <summary>
		/// Gets or sets certification code to be placed in the CBEFF header
		/// </summary>
		public FingerScannerCertification CertificationCode
		{
			get
			{
				return (FingerScannerCertification)_certificationCode;
			}
			set
			{
				_certificationCode = (int)value;
			}
		}

		/// <summary>
		/// Gets or sets product type identifier to be placed in the CBEFF header
		/// </summary>
		public int TypeID
		{
			get
			{
				return _typeID;
			}
			set
			{
				_typeID = value;
			}
		}

		/// <summary>
		/// Public constructor for creating a scanner information object
		/// </summary>
		public FingerScannerInfo()
		{
		}

		/// <summary>
		/// Creates a new instance of a FingerScannerInfo object from a native scanner
		/// info structure
		/// </summary>
		/// <param name="scannerInfo">Scanner info structure</param>
		/// <returns>An initialized FingerScanner info object</returns>
		internal static FingerScannerInfo FromScannerInfoStruct(_ScannerInfoStruct scannerInfo)
		{
			// Every field is copied from the native struct, unlike ToScannerInfoStruct.
			FingerScannerInfo fsi;

			// Name arrives as a fixed-length char array; both characters listed here are trimmed
			// from both ends.
			char[] paddingStripper = { '\0', '\x00FE'};

			fsi = new FingerScannerInfo();
			fsi._name = (new string(scannerInfo.Name)).Trim(paddingStripper);
			fsi._model = scannerInfo.Model;
			fsi._impressionType = scannerInfo.ImpressionType;
			fsi._typeID = scannerInfo.TypeID;
			fsi._certificationCode = scannerInfo.CertificationCode;

			return fsi;
		}

		/// <summary>
		/// Converts a FingerScannerInfo object into a native scanner info structure
		/// </summary>
		/// <returns>A new scanner info structure</returns>
		internal _ScannerInfoStruct ToScannerInfoStruct()
		{
			_ScannerInfoStruct scannerInfo;

			scannerInfo = new _ScannerInfoStruct();
			// Only TypeID and CertificationCode are carried into the struct; name, model and
			// impression type stay at their defaults.
			scannerInfo.TypeID = this._typeID;
			scannerInfo.CertificationCode = this._certificationCode;

			return scannerInfo;
		}
	}
}
