using System;
using System.Collections.Generic;

namespace SharedLogic.Extensions
{
  public class TypeHashComparer : IComparer<Type>
  {
    public int Compare(Type x, Type y)
    {
      int num1 = x.ComputeHash();
      int num2 = y.ComputeHash();
      if (num1 > num2)
        return -1;
      return num2 > num1 ? 1 : 0;
    }
  }
}
