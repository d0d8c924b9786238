using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace galnerix.Fingerprint
{
    /// <summary>
    /// A read-only collection of fingerprint templates
    /// </summary>
	public class FingerTemplateList : ReadOnlyCollection<FingerTemplate>
	{
        /// <summary>
        /// Wraps the given list without copying; later changes to it show through.
        /// </summary>
        internal FingerTemplateList(List<FingerTemplate> list)
            : base(list)
        {
        }
	}
}
