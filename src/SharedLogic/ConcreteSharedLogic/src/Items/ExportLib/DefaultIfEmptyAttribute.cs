/*
 * A field-only attribute storing one object, Value, fixed by its constructor argument.
 */
using System;

namespace ExportLib
{
    [AttributeUsage(AttributeTargets.Field)]
    public class DefaultIfEmptyAttribute : Attribute
    {
        public DefaultIfEmptyAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
