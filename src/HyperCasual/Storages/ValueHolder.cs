/*
 * Wraps a single value in a serializable object, so that a primitive or a string can go through
 * field-based JSON serialization.
 */
using System;

namespace HyperCasual.Storages
{
    [Serializable]
    public class ValueHolder<T>
    {
        public T value;

        public ValueHolder(T value)
        {
            this.value = value;
        }

        public ValueHolder():
            this(default(T))
        {
            
        }
    }
}
