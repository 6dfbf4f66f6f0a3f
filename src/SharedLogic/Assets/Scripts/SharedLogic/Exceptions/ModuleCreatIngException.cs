/*
 * A plain exception type whose only constructor forwards a message to Exception.
 */
using System;

namespace SharedLogic.Exceptions
{
  public class ModuleCreatIngException : Exception
  {
    public ModuleCreatIngException(string message)
      : base(message)
    {
    }
  }
}
