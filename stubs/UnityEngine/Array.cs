// Stand-in for the engine's script library: the dynamic array of UnityScript.
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        readonly List<object> items = new List<object>();

        public int length { get { return items.Count; } }

        public void Push(object value)
        {
            items.Add(value);
        }

        // The elements joined by ",".
        public string toString()
        {
            return string.Join(",", items);
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }

        public static implicit operator Array(System.Array values)
        {
            Array array = new Array();
            foreach (object value in values) array.Push(value);
            return array;
        }
    }
}
