// Stand-in for Boo.Lang.Runtime.RuntimeServices: the dynamic equality, truth and string-concatenation helpers the built code calls.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs))
			{
				return true;
			}
			if (lhs == null)
			{
				return rhs.Equals(null);
			}
			if (rhs == null)
			{
				return lhs.Equals(null);
			}
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				if (IsInteger(lhs) && IsInteger(rhs))
				{
					if (lhs is ulong || rhs is ulong)
					{
						return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
					}
					return Convert.ToInt64(lhs) == Convert.ToInt64(rhs);
				}
				if (lhs is decimal || rhs is decimal)
				{
					return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				}
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			}
			return lhs.Equals(rhs);
		}

		public static bool ToBool(object value)
		{
			if (value == null)
			{
				return false;
			}
			if (value is bool b)
			{
				return b;
			}
			if (value is string s)
			{
				return s.Length > 0;
			}
			if (value is char c)
			{
				return c != '\0';
			}
			if (IsNumber(value))
			{
				return Convert.ToDouble(value) != 0;
			}
			return !value.Equals(null);
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		static bool IsInteger(object o)
		{
			return o is int || o is long || o is short || o is byte || o is sbyte || o is uint || o is ushort || o is ulong || o is char;
		}

		static bool IsNumber(object o)
		{
			return IsInteger(o) || o is float || o is double || o is decimal;
		}
	}
}
