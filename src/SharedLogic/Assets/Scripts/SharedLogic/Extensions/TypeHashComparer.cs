/*
 * Orders types by descending hash of their ToString name. Equal hashes compare as 0.
 */
using System;
using System.Collections.Generic;

namespace SharedLogic.Extensions
{
  public class TypeHashComparer : IComparer<Type>
  {
    public int Compare(Type x, Type y)
    {
      int xHash = x.ComputeHash();
      int yHash = y.ComputeHash();
      if (xHash > yHash)
        return -1;
      return yHash > xHash ? 1 : 0;
    }
  }
}
