using System;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{

	/// <summary>
	/// Extension methods for <see cref="Type"/>.
	/// </summary>
	public static class TypeExtensions
	{
		/// <summary>
		/// Returns a shorted version of the name for nested types.  Uses . instead of + to connect the parent and nested types.  Works recursively too.
		/// Ex of nested type SBA.Client.Turn.Impl.Turn would be displayed simply as Turn.Impl.Turn instead of SBA.Client.Turn.Impl+Turn
		/// 
		/// If not a nested type simply returns the type name.
		/// </summary>
		public static string ShortenedName(this Type type)
		{
			// Not nested so just return the name
			if (type.DeclaringType == null)
			{
				return type.Name;
			}

			// Nested so recursively create the name 
			return string.Format("{0}.{1}", type.DeclaringType.ShortenedName(), type.Name);	
		}
	}
}
