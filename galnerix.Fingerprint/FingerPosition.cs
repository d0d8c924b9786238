namespace galnerix.Fingerprint
{
	/// <summary>
	/// Enumeration of finger positions.
	/// </summary>
	/// <remarks>
	/// Each finger that forms the impression has a position number. In the actual application, each position
	/// number has a corresponding common name that describes the finger.
	/// </remarks>
	public enum FingerPosition
	{
		/// <summary>Unknown position</summary>
		Unknown = 0,
		/// <summary>Plane/Flat right thumb</summary>
		RightThumb = 1,
		/// <summary>Plane/Flat right index</summary>
		RightIndex = 2,
		/// <summary>Plane/Flat right middle</summary>
		RightMiddle = 3,
		/// <summary>Plane/Flat right ring</summary>
		RightRing = 4,
		/// <summary>Plane/Flat right little</summary>
		RightLittle = 5,
		/// <summary>Plane/Flat left thumb</summary>
		LeftThumb = 6,
		/// <summary>Plane/Flat left index</summary>
		LeftIndex = 7,
		/// <summary>Plane/Flat left middle</summary>
		LeftMiddle = 8,
		/// <summary>Plane/Flat left ring</summary>
		LeftRing = 9,
		/// <summary>Plane/Flat left little</summary>
		LeftLittle = 10,
		/// <summary>Plane/Flat right four fingers</summary>
		PlainRightFourFingers = 13,
		/// <summary>Plane/Flat left four fingers</summary>
		PlainLeftFourFingers = 14,
		/// <summary>Plane/Flat both thumbs. (simultaneously)</summary>
		LeftThumbRightThumb = 15,
		/// <summary>The lower portion of right index and middle fingers</summary>
		RightIndexMiddle = 40,
		/// <summary>The lower poriton of right middle and ring fingers</summary>
		RightMiddleRing = 41,
		/// <summary>The lower portion of right ring and little fingers</summary>
		RightRingLittle = 42,
		/// <summary>The lower portion of left index and middle fingers</summary>
		LeftIndexMiddle = 43,
		/// <summary>The lower portion of left middle and ring fingers</summary>
		LeftMiddleRing = 44,
		/// <summary>The lower portion of left ring and little fingers</summary>
		LeftRingLittle = 45,
		/// <summary>The lower portion of right index and left index fingers.(simultaneously,not finger jammed)</summary>
		RightIndexLeftIndex = 46,
		/// <summary>The lower portion of right index, middle and ring fingers.(simultaneously)</summary>
		RightIndexMiddleRing = 47,
		/// <summary>The lower portion of right middle, ring and little fingers.(simultaneously)</summary>
		RightMiddleRingLittle = 48,
		/// <summary>The lower portion of left index, middle and ring fingers.(simultaneously)</summary>
		LeftIndexMiddleRing = 49,
		/// <summary>The lower portion of left middle, ring and little fingers.(simultaneously)</summary>
		LeftMiddleRingLittle = 50
	}
}
