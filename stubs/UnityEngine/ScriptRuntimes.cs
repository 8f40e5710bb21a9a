// Stand-in for the runtimes of Unity's script languages (Boo and UnityScript) that compiled scripts call.
using System;
using System.Collections;

namespace Boo.Lang
{
	public interface ICallable
	{
		object Call(object[] args);
	}
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, object rhs) { return lhs + rhs; }

		public static object Coerce(object value, Type toType)
		{
			if (value == null || toType.IsInstanceOfType(value)) return value;
			if (value is IConvertible) return Convert.ChangeType(value, toType);
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + toType);
		}
	}
}

namespace UnityScript.Lang
{
	public static class Extensions
	{
		public static int get_length(this Array a) { return a.Length; }
	}

	public static class UnityRuntimeServices
	{
		// Enumerates a list or any IEnumerable; Update writes a changed element back into a list.
		class ListEnumerator : IEnumerator
		{
			readonly IList list;
			int index = -1;
			public ListEnumerator(IList l) { list = l; }
			public object Current { get { return list[index]; } set { list[index] = value; } }
			public bool MoveNext() { return ++index < list.Count; }
			public void Reset() { index = -1; }
		}

		public static IEnumerator GetEnumerator(object obj)
		{
			if (obj is IList l) return new ListEnumerator(l);
			if (obj is IEnumerable e) return e.GetEnumerator();
			if (obj is IEnumerator it) return it;
			throw new ArgumentException("Cannot iterate over " + (obj == null ? "null" : obj.GetType().ToString()));
		}

		public static void Update(IEnumerator e, object newValue)
		{
			if (e is ListEnumerator le && !Equals(le.Current, newValue)) le.Current = newValue;
		}
	}
}
