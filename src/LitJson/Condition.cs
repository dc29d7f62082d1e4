namespace LitJson
{
	/// <summary>
	/// Where the reader is in the JSON, used to check that a token is allowed there.
	/// </summary>
	internal enum Condition {
		InArray,
		InObject,
		NotAProperty,
		Property,
		Value
	}
}
