// Stand-in for com.adjust.sdk's AdjustConfig and AdjustEvent (the Adjust attribution SDK; the repo holds IAdjust and
// its enums). The game only names them as IAdjust's parameter types and sends nothing through them.
namespace com.adjust.sdk
{
	public class AdjustConfig
	{
	}

	public class AdjustEvent
	{
	}
}
