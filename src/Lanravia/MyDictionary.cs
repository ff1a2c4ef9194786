/*
 * A Dictionary subclass marked serializable, with the protected serialization constructor that
 * binary deserialization needs to rebuild it.
 */
using System;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 字典
    /// </summary>
    [Serializable]
    public class MyDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public MyDictionary() { }
        protected MyDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
