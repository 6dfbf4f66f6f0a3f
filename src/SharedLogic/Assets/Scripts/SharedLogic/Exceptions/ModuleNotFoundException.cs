/*
 * An exception that records a module type with its hash, or only a hash when no type is at hand.
 */
using System;
using SharedLogic.Extensions;

namespace SharedLogic.Exceptions
{
  public class ModuleNotFoundException : Exception
  {
    public Type TypeOfModule;
    public int Hash;

    public ModuleNotFoundException(Type t)
    {
      this.TypeOfModule = t;
      // The hash comes from the type's ToString name, so it matches hashes that HashHelper
      // computes elsewhere.
      this.Hash = HashHelper.ComputeHash(t);
    }

    /// <summary>
    /// TypeOfModule stays null here.
    /// </summary>
    public ModuleNotFoundException(int hash) => this.Hash = hash;
  }
}
