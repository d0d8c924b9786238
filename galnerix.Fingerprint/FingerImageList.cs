using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace galnerix.Fingerprint
{
	/// <summary>
	/// A read-only collection of images
	/// </summary>
	public class FingerImageList : ReadOnlyCollection<FingerImage>
	{
        /// <summary>
        /// Wraps the given list without copying; later changes to it show through.
        /// </summary>
        internal FingerImageList(List<FingerImage> list)
            : base(list)
        {
        }
	}
}
