/*
 * A marker attribute for fields; it carries no data at all.
 */
using System;

namespace ExportLib
{
    [AttributeUsage(AttributeTargets.Field)]
    public class NewIfEmptyAttribute : Attribute
    {
    }
}
