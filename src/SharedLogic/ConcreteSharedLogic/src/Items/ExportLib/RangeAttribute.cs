/*
 * A field-only attribute storing a float Min and Max pair, both fixed by the constructor.
 */
using System;

namespace ExportLib
{
    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; private set; }

        public float Max { get; private set; }
    }
}
