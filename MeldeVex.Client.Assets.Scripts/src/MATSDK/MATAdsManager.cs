using UnityEngine;
using Cymetec;

namespace MATSDK
{
	public enum MATBannerPosition
	{
		BOTTOM_CENTER,
		TOP_CENTER
	}

	/// <summary>
	/// Values are explicit, so they stay fixed if members are reordered. Unlike Cymetec.Gender,
	/// there is no Other.
	/// </summary>
	public enum MATAdGender {
		UNKNOWN = 0,
		MALE	= 1,
		FEMALE	= 2,
	};
}
