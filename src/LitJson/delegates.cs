namespace LitJson
{
	/// <summary>
	/// Converts an object to its JSON-specific representation, using the
	/// given <paramref name="writer"/> object.
	/// </summary>
	/// <param name="obj">The object to convert.</param>
	/// <param name="writer">The output JSON representation.</param>
	internal delegate void ExporterFunc (object obj, JsonWriter writer);
	/// <summary>
	/// Typed form of ExporterFunc for values of T.
	/// </summary>
	public delegate void ExporterFunc<T> (T obj, JsonWriter writer);

	/// <summary>
	/// Converts the output of a custom conversion method into an alternative
	/// representation, of <paramref name="input"/> is a basic data type.
	/// </summary>
	/// <param name="input">The JSON data converted by the custom method.
	/// </param>
	/// <returns>An optional representation of <paramref name="input"/>,
	/// or <c>null</c> if none is required.</returns>
	internal delegate object ImporterFunc (object input);
	/// <summary>
	/// Typed form of ImporterFunc that turns a TJson input into a TValue.
	/// </summary>
	public delegate TValue ImporterFunc<TJson, TValue> (TJson input);

	/// <summary>
	/// Creates an instance of an object, implementing the IJsonWrapper interface.
	/// </summary>
	/// <returns>The newly created instance</returns>
	public delegate IJsonWrapper WrapperFactory ();
}
