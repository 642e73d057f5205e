// Stand-in for the UnityScript/Boo runtime helpers that the scripts call: string concatenation and
// loose equality (Boo.Lang.Runtime.RuntimeServices), and the growable script Array (UnityScript.Lang).
using System;
using System.Collections;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

		// Numbers of different types compare by value, as the script language does.
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs == null || rhs == null) return lhs == rhs;
			if (lhs is IConvertible && rhs is IConvertible && IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDouble(lhs) == Convert.ToDouble(rhs);
			return lhs.Equals(rhs);
		}
		static bool IsNumber(object o) { return o.GetType().IsPrimitive && !(o is bool) && !(o is char); }
	}
}

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public Array() { }
		public Array(IEnumerable collection) { foreach (object o in collection) List.Add(o); }
		public int length { get { return Count; } set { while (Count > value) RemoveAt(Count - 1); while (Count < value) List.Add(null); } }
		public void Add(object value) { List.Add(value); }
		public int Push(object value) { List.Add(value); return Count; }
		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, Count);
			for (int i = 0; i < Count; i++) a.SetValue(List[i], i);
			return a;
		}
	}
}
