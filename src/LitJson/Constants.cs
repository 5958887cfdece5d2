/*
 * Enumerates the token kinds a JSON reader reports and the kinds of value a JSON value can hold.
 */
namespace LitJson
{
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
	};
	
	public enum JsonType
	{
		None,
		
		Object,
		Array,
		String,
		Int,
		Long,
		Double,
		Boolean
	};
}
