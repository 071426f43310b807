using System;

namespace JsonFx.Json
{
	/// <summary>
	/// End comes first, so default(JsonToken) is End; inserting members renumbers everything after
	/// them.
	/// </summary>
	enum JsonToken
	{
		// start/end
		End,

		// primitive
		Undefined,
		Null,
		False,
		True,
		NaN,
		PositiveInfinity,
		NegativeInfinity,
		Number,
		String,

		// structure
		ArrayStart,
		ArrayEnd,
		ObjectStart,
		ObjectEnd,

		// unambiguous delimiters
		NameDelim,
		ValueDelim,

		// ambiguous delimiter
		UnquotedName
	}
}
