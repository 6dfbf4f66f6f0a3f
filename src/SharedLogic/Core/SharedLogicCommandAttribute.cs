/*
 * Marks a method as a shared logic command; it applies to methods only.
 */
using System;

namespace SharedLogic.Core
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SharedLogicCommandAttribute : Attribute
    {
    }
}
