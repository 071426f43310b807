/*
 * Joins path parts with the platform's directory separator, reusing one shared StringBuilder.
 */
using System.IO;
using System.Text;

public static class PathExtensions
{
	private static readonly string separator = Path.DirectorySeparatorChar.ToString();
	private static StringBuilder builder = new StringBuilder();

	public static string Combine(params string[] parts)
	{
		// The shared builder is cleared on every call. Null or empty input gives "". Separators
		// inside the parts are not merged: ("a/", "b") gives "a//b" where the separator is "/".
		builder.Length = 0;
		if (parts != null && parts.Length > 0)
		{
			builder.Append(parts[0]);
			for (int i = 1; i < parts.Length; i++)
			{
				builder.Append(separator);
				builder.Append(parts[i]);
			}
		}
		return builder.ToString();
	}
}
