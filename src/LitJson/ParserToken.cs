using System;


namespace LitJson
{
	internal enum ParserToken {
		/// <summary>
		/// Starts above Char.MaxValue so these symbols never collide with character codes in the
		/// same integer range.
		/// </summary>
		None           = System.Char.MaxValue + 1,
		Number,
		True,
		False,
		Null,
		CharSeq,
		Char,
		Text,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,
		End,

		// The empty rule
		Epsilon
	}
}
