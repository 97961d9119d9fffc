// Stand-in for the UnityScript runtime's dynamic array (UnityScript.Lang.Array), which the
// converted scripts use as a list of objects and cast to System.Collections.CollectionBase.
using System;
using System.Collections;

namespace UnityScript.Lang
{
	public class Array : CollectionBase
	{
		public int length
		{
			get { return Count; }
		}

		public object this[int index]
		{
			get { return InnerList[index]; }
		}

		public void Add(object value)
		{
			InnerList.Add(value);
		}

		// Removes the first element equal to value; nothing happens when there is none.
		public void Remove(object value)
		{
			InnerList.Remove(value);
		}

		// Null elements are allowed (the scripts store and then remove missing entries).
		protected override void OnValidate(object value)
		{
		}

		// Copies the elements into a new built-in array of the given element type.
		public System.Array ToBuiltin(Type type)
		{
			System.Array result = System.Array.CreateInstance(type, Count);
			InnerList.CopyTo(result);
			return result;
		}
	}
}
