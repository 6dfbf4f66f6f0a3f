/*
 * Collects the methods of a type that carry SharedLogicCommandAttribute and sorts them by
 * descending name hash.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SharedLogic.Core;

namespace SharedLogic.Extensions
{
  public static class ReflectionExtensions
  {
    internal static MethodInfo[] GetSharedMethods(this Type t)
    {
      // ~BindingFlags.Default sets every flag, DeclaredOnly included, so public, non-public,
      // static and instance methods declared on t are scanned.
      MethodInfo[] array = ((IEnumerable<MethodInfo>) t.GetMethods(~BindingFlags.Default)).Where<MethodInfo>((Func<MethodInfo, bool>) (c => (SharedLogicCommandAttribute) c.GetCustomAttribute<SharedLogicCommandAttribute>() != null)).ToArray<MethodInfo>();
      // Overloads compare as 0, and Array.Sort is unstable, so their relative order is not fixed.
      Array.Sort<MethodInfo>(array, (IComparer<MethodInfo>) new MethodHashComparer());
      return array;
    }
  }
}
