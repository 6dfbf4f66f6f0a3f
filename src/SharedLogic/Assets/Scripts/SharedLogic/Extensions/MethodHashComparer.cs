/*
 * Orders methods by descending hash of their declaring type and name. Equal hashes compare as 0.
 */
using System.Collections.Generic;
using System.Reflection;

namespace SharedLogic.Extensions
{
  public class MethodHashComparer : IComparer<MethodInfo>
  {
    public int Compare(MethodInfo x, MethodInfo y)
    {
      int xHash = x.ComputeHash();
      int yHash = y.ComputeHash();
      // A larger hash sorts first.
      if (xHash > yHash)
        return -1;
      return yHash > xHash ? 1 : 0;
    }
  }
}
