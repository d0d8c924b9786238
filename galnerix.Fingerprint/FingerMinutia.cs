namespace galnerix.Fingerprint
{
	/// <summary>
	/// Definition of a minuita operated in this library.
	/// </summary>
	public struct FingerMinutia
	{
		public int X;
		public int Y;
		/// <summary>
		/// Ridge angle of minutia.
		/// The range of value between 0 and 180. (Double of the direction of minutia)
		/// </summary>
		public byte Angle;
		/// <summary>
		/// FingerMinutiaType is byte-backed, so this field is one byte wide like Angle and Quality.
		/// </summary>
		public FingerMinutiaType Type;
		public byte Quality;
	}
}
