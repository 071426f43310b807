namespace Cymetec 
{
	/// <summary>
	/// Various enums used by CymetecPlatform.
	/// </summary>
	public class CymetecPlatformEnums 
	{
		/// <summary>
		/// The 3 known stores.
		/// </summary>
		public enum Store { Apple, Google, Amazon }
		
		/// <summary>
		///  The known genders.
		/// </summary>
		public enum Gender { Unknown, Male, Female, Other }
	}
}
