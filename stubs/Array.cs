// Stand-in for UnityScript's dynamic Array, the members that the scripts call.
using System.Collections;

namespace UnityScript.Lang
{
	public class Array
	{
		readonly ArrayList items = new ArrayList();
		public int length { get { return items.Count; } }
		public void Add(object value) { items.Add(value); }
		// Removes and returns the first item.
		public object Shift()
		{
			if (items.Count == 0) return null;
			object first = items[0];
			items.RemoveAt(0);
			return first;
		}
	}
}
