/*
 * A plain exception type whose only constructor passes its message to Exception.
 */
using System;

namespace SharedLogic.Exceptions
{
  public class MethodNotFoundException : Exception
  {
    public MethodNotFoundException(string message)
      : base(message)
    {
    }
  }
}
