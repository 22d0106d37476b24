// Stand-in for Boo.Lang, the UnityScript run-time library (not this project's code): the Hash
// table and the RuntimeServices helpers that code turned from UnityScript into C# calls for ==
// and + on untyped values.
using System;
using System.Collections;
using System.Globalization;

namespace Boo.Lang
{
	public class Hash : Hashtable
	{
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		/// <summary>Value equality: numbers by value, a destroyed engine object as null, else Equals.</summary>
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (IsNull(lhs) || IsNull(rhs)) return IsNull(lhs) && IsNull(rhs);
			if (IsNumber(lhs) && IsNumber(rhs)) return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}

		/// <summary>+ with a string on either side: the two operands joined as text.</summary>
		public static string op_Addition(object lhs, object rhs)
		{
			return Text(lhs) + Text(rhs);
		}

		static string Text(object o) { return Convert.ToString(o, CultureInfo.InvariantCulture); }

		static bool IsNull(object o) { return o == null || (o is UnityEngine.Object u && u == null); }

		static bool IsNumber(object o) { return o is int || o is long || o is float || o is double || o is byte || o is short; }
	}
}
