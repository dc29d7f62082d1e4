using System.Collections;
using System.Collections.Specialized;


namespace LitJson
{
	/// <summary>
	/// One JSON value that can act as an array through IList or as an object through
	/// IOrderedDictionary, which keeps key order; the Is properties tell which kind it is.
	/// </summary>
	public interface IJsonWrapper : IList, IOrderedDictionary
	{
		bool IsArray   { get; }
		bool IsBoolean { get; }
		bool IsDouble  { get; }
		bool IsInt     { get; }
		bool IsLong    { get; }
		bool IsObject  { get; }
		bool IsString  { get; }

		bool     GetBoolean ();
		double   GetDouble ();
		int      GetInt ();
		JsonType GetJsonType ();
		long     GetLong ();
		string   GetString ();

		void SetBoolean  (bool val);
		void SetDouble   (double val);
		void SetInt      (int val);
		void SetJsonType (JsonType type);
		void SetLong     (long val);
		void SetString   (string val);

		/// <summary>
		/// Writes this value as JSON text, or to the given writer.
		/// </summary>
		string ToJson ();
		void   ToJson (JsonWriter writer);
	}
}
