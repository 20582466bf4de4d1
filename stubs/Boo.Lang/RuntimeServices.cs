// Stand-in for Boo.Lang.Runtime.RuntimeServices (the operators and conversions of late-bound Boo code).
using System;
using System.Reflection;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// string concatenation when either side is a string
		public static string op_Addition(string lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(string lhs, object rhs)
		{
			return string.Concat(lhs, rhs);
		}

		public static string op_Addition(object lhs, string rhs)
		{
			return string.Concat(lhs, rhs);
		}

		// late-bound +: strings concatenate, numbers add in the wider of the two types
		public static object op_Addition(object lhs, object rhs)
		{
			if (lhs is string || rhs is string)
				return string.Concat(lhs, rhs);
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				TypeCode code = WiderType(lhs, rhs);
				switch (code)
				{
					case TypeCode.Double: return Convert.ToDouble(lhs) + Convert.ToDouble(rhs);
					case TypeCode.Single: return Convert.ToSingle(lhs) + Convert.ToSingle(rhs);
					case TypeCode.Decimal: return Convert.ToDecimal(lhs) + Convert.ToDecimal(rhs);
					case TypeCode.Int64: return Convert.ToInt64(lhs) + Convert.ToInt64(rhs);
					case TypeCode.UInt64: return Convert.ToUInt64(lhs) + Convert.ToUInt64(rhs);
					case TypeCode.UInt32: return Convert.ToUInt32(lhs) + Convert.ToUInt32(rhs);
					default: return Convert.ToInt32(lhs) + Convert.ToInt32(rhs);
				}
			}
			object result;
			if (TryUserOperator("op_Addition", lhs, rhs, out result))
				return result;
			throw new InvalidOperationException("operator + is not defined for " + TypeName(lhs) + " and " + TypeName(rhs));
		}

		// late-bound ==: nulls, numbers by value, user == operators, then Equals
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (ReferenceEquals(lhs, rhs))
				return true;
			if (IsNumber(lhs) && IsNumber(rhs))
			{
				TypeCode code = WiderType(lhs, rhs);
				if (code == TypeCode.Double || code == TypeCode.Single)
					return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
				if (code == TypeCode.Decimal)
					return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
				if (code == TypeCode.UInt64)
					return Convert.ToUInt64(lhs) == Convert.ToUInt64(rhs);
				return Convert.ToInt64(lhs) == Convert.ToInt64(rhs);
			}
			object result;
			if (TryUserOperator("op_Equality", lhs, rhs, out result))
				return (bool)result;
			if (lhs == null || rhs == null)
				return false;
			return lhs.Equals(rhs);
		}

		// converts value to toType (cast, user conversion or IConvertible)
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			Type from = value.GetType();
			foreach (string name in new[] { "op_Implicit", "op_Explicit" })
			{
				MethodInfo m = FindConversion(from, toType, name) ?? FindConversion(toType, toType, name, from);
				if (m != null)
					return m.Invoke(null, new object[] { value });
			}
			if (toType.IsEnum)
				return Enum.ToObject(toType, value);
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(toType))
				return Convert.ChangeType(value, toType);
			throw new InvalidCastException("cannot cast " + from.FullName + " to " + toType.FullName);
		}

		public static int UnboxInt32(object value)
		{
			if (value == null)
				throw new NullReferenceException("cannot unbox null to int");
			if (value is int i)
				return i;
			return Convert.ToInt32(value);
		}

		static MethodInfo FindConversion(Type holder, Type toType, string name, Type from = null)
		{
			foreach (MethodInfo m in holder.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				if (m.Name != name || m.ReturnType != toType)
					continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(from ?? holder))
					return m;
			}
			return null;
		}

		// finds a static operator method on either operand's type taking both operands
		static bool TryUserOperator(string name, object lhs, object rhs, out object result)
		{
			result = null;
			foreach (object side in new[] { lhs, rhs })
			{
				if (side == null)
					continue;
				for (Type t = side.GetType(); t != null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name)
							continue;
						ParameterInfo[] ps = m.GetParameters();
						if (ps.Length == 2 && Accepts(ps[0].ParameterType, lhs) && Accepts(ps[1].ParameterType, rhs))
						{
							result = m.Invoke(null, new object[] { lhs, rhs });
							return true;
						}
					}
				}
			}
			return false;
		}

		static bool Accepts(Type type, object value)
		{
			if (value == null)
				return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
			return type.IsInstanceOfType(value);
		}

		static bool IsNumber(object o)
		{
			if (o == null || o is Enum)
				return false;
			switch (Type.GetTypeCode(o.GetType()))
			{
				case TypeCode.Byte:
				case TypeCode.SByte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
				case TypeCode.Char:
					return true;
				default:
					return false;
			}
		}

		static TypeCode WiderType(object lhs, object rhs)
		{
			TypeCode a = Type.GetTypeCode(lhs.GetType()), b = Type.GetTypeCode(rhs.GetType());
			TypeCode[] order = { TypeCode.Double, TypeCode.Single, TypeCode.Decimal, TypeCode.UInt64, TypeCode.Int64, TypeCode.UInt32 };
			foreach (TypeCode c in order)
				if (a == c || b == c)
					return c;
			return TypeCode.Int32;
		}

		static string TypeName(object o)
		{
			return o == null ? "null" : o.GetType().FullName;
		}
	}
}
