using System;
using System.Reflection;


namespace LitJson
{
	/// <summary>
	/// How a mapped member is reached: as a field when IsField is set, otherwise as a property,
	/// with Type as its value type.
	/// </summary>
	internal struct PropertyMetadata {
		public MemberInfo Info;
		public bool       IsField;
		public Type       Type;
	}
}
