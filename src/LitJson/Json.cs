using System;
using LitJson;

namespace LitJson
{
	/// <summary>
	/// Token kinds a JSON reader reports as it walks the input.
	/// </summary>
	public enum JsonToken
	{
		None,

		ObjectStart,
		PropertyName,
		ObjectEnd,

		ArrayStart,
		ArrayEnd,

		Int,
		Long,
		Double,

		String,

		Boolean,
		Null
	}

	/// <summary>
	/// None marks a value whose type is not yet set.
	/// </summary>
	public enum JsonType {
		None,

		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	}
}
