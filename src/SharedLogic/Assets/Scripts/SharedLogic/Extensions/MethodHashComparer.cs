using System.Collections.Generic;
using System.Reflection;

namespace SharedLogic.Extensions
{
  public class MethodHashComparer : IComparer<MethodInfo>
  {
    public int Compare(MethodInfo x, MethodInfo y)
    {
      int num1 = x.ComputeHash();
      int num2 = y.ComputeHash();
      if (num1 > num2)
        return -1;
      return num2 > num1 ? 1 : 0;
    }
  }
}
