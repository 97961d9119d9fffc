// Stand-in for the Boo runtime helpers (Boo.Lang.Runtime.RuntimeServices) that converted
// scripts call: value coercion and the dynamic "+" operator. Declaring Boo.Lang.Runtime also
// gives the Boo.Lang namespace that scripts import.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Returns value as the given type: null stays null, an instance of the type is returned
		// as it is, numbers and strings are converted; anything else cannot be coerced.
		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value))
				return value;
			if (value is IConvertible && (toType.IsPrimitive || toType == typeof(string) || toType == typeof(decimal)))
				return Convert.ChangeType(value, toType, System.Globalization.CultureInfo.InvariantCulture);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}

		public static string op_Addition(string lhs, string rhs)
		{
			return lhs + rhs;
		}
	}
}
