/*
 * A class-only, non-inherited attribute holding one page name, as Island uses with ISLANDS.
 */
using System;

namespace ExportLib
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public class GooglePageRefAttribute : Attribute
    {
        public GooglePageRefAttribute(string page)
        {
            Page = page;
        }

        public string Page { get; private set; }
    }
}
