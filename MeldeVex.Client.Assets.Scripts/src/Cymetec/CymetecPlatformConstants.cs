namespace Cymetec
{
	/// <summary>
	/// Interesting constants for Cymetec SDKs.  Class created to avoid global variables 
	/// and to reuse without worrying about cross-fertilization between objects.
	/// </summary>
	public class CymetecPlatformConstants 
	{
		// Facebook constants.
		public const string kFacebookViralType = "Facebook";
		// SMS constants.
		public const string kSmsViralType = "SMS";
	}
}
