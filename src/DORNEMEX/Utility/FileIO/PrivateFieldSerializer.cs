/*
 * Lets a serializer that honours the System.Runtime.Serialization callback attributes store a
 * value that is reachable only through accessor delegates. Before serialization the getter copies
 * the value into the public __temp_val, and the field is cleared again afterwards. After
 * deserialization the setter receives the value that was read.
 */
using System;
using System.Runtime.Serialization;

namespace DORNEMEX.Utility.FileIO
{
    [Serializable]
    public class PrivateFieldSerializer<T>
    {
        private readonly Func<T> m_get_f;
        private readonly Action<T> m_set_f;
        public T __temp_val;

        public PrivateFieldSerializer(Func<T> get_fn, Action<T> set_fn)
        {
            this.m_get_f = get_fn;
            this.m_set_f = set_fn;
        }

        [OnSerializing]
        public void __on_serializing(StreamingContext context)
        {
            this.__temp_val = this.m_get_f();
        }

        [OnSerialized]
        public void __on_serialized(StreamingContext context)
        {
            this.__temp_val = default(T);
        }

        [OnDeserialized]
        public void __on_deserialized(StreamingContext context)
        {
            this.m_set_f(this.__temp_val);
            this.__temp_val = default(T);
        }
    }
}
