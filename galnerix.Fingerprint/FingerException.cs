/*
 * Turns the integer codes returned by native calls into a typed exception. The code is cast to
 * FingerError, and Message looks up a fixed English text for named codes, falling back to the base
 * exception's message for any other value.
 */
using System;
using System.Collections.Generic;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// A enumerations of error codes.
	/// </summary>
	public enum FingerError
	{
		Success = 0,
		LicenseNotFound = -1,
		InvalidLicense = -2,
		LicenseExpired = -3,
		ModuleNotFound = -4,

		InvalidHandle = -10,

		InvalidParameter = -11,
		InvalidFormat = -12,
		InsufficientBuffer = -13,

		RecordFormatLimitation = -20,
		EmptyRecord = -21
	}

	/// <summary>
	/// Exception of Fingerprint.
	/// </summary>
	public class FingerException : Exception
	{
		private FingerError _errorCode;

		/// <summary>
		/// Gets ErrorCode.
		/// </summary>
		public FingerError ErrorCode
		{
			get
			{
				return _errorCode;
			}
		}

		/// <summary>
		/// Gets message.
		/// </summary>
		public override string Message
		{
			get
			{
				string value;
				// A code with no named member, such as -5, misses the table and gets the default
				// Exception text.
				if (_errorMessages.TryGetValue(_errorCode, out value))
				{
					return value;
				}
				return base.Message;
			}
		}

		/// <summary>
		/// Built as an instance field, so each exception carries its own copy of this table.
		/// </summary>
		private Dictionary<FingerError, string> _errorMessages =
			new Dictionary<FingerError, string> {
				{FingerError.Success, "No error"},
				{FingerError.LicenseNotFound, "No license was found."},
				{FingerError.InvalidLicense, "License is not valid."},
				{FingerError.LicenseExpired, "The license has expired."},
				{FingerError.ModuleNotFound, "The required module could not be found."},

				{FingerError.InvalidHandle, "Invalid handle."},
				{FingerError.InvalidParameter, "Invalid parameter."},
				{FingerError.InvalidFormat, "Invalid format."},
				{FingerError.InsufficientBuffer, "Insufficient buffer."},

				{FingerError.RecordFormatLimitation, "The maximum number of representations of a single finger has been reached."},
				{FingerError.EmptyRecord, "The finger record object is empty."}};

		/// <summary>
		/// The cast keeps any integer, whether or not FingerError names it; no check is made here.
		/// </summary>
		internal FingerException(int error_code)
		{
			_errorCode = (FingerError)error_code;
		}

		internal FingerException(FingerError error)
		{
			_errorCode = error;
		}
	}
}
