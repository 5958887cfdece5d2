using System;

namespace LitJson
{
	internal delegate object ImporterFunc(object input);

	internal delegate void ExporterFunc(object obj, JsonWriter writer);
	
	internal enum ParserToken
	{
		// Lexer tokens (see section A.1.1. of the manual)
		None  = 65536,
		Number,
		True,
		False,
		Null,
		CharSeq,
		Char,
		// Parser Tokens (see section A.2.1. of the manual)
		Text = 65543,
		Object,
		ObjectPrime,
		Pair,
		PairRest,
		Array,
		ArrayPrime,
		Value,
		ValueRest,
		String,
		// End of input token
		End,
		// The empty rule must have no associated token
		Epsilon
	};
	
}
