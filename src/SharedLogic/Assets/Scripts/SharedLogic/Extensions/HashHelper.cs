/*
 * Hashes bytes, strings, types and methods into 32-bit ints using FNV-1a followed by a bit-mixing
 * step. Types and methods are hashed through their names as strings, and string results are cached
 * for reuse.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.Text;

namespace SharedLogic.Extensions
{
  public static class HashHelper
  {
    private static readonly ConcurrentDictionary<string, int> CalculatedHashses = new ConcurrentDictionary<string, int>();

    public static int ComputeHash(this byte[] data)
    {
      // These are the 32-bit FNV offset basis and prime. The multiply wraps on overflow because
      // the code runs unchecked.
      int num = -2128831035;
      for (int index = 0; index < data.Length; ++index)
        num = (num ^ (int) data[index]) * 16777619;
      // This final mixing spreads the low bits across the whole word.
      num += num << 13;
      num ^= num >> 7;
      num += num << 3;
      num ^= num >> 17;
      num += num << 5;
      return num;
    }

    /// <summary>
    /// This hashes data[offset] up to offset+length. Bounds outside the array throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static int ComputeHash(this byte[] data, int offset, int length)
    {
      int num = -2128831035;
      for (int index = offset; index < offset + length; ++index)
        num = (num ^ (int) data[index]) * 16777619;
      num += num << 13;
      num ^= num >> 7;
      num += num << 3;
      num ^= num >> 17;
      num += num << 5;
      return num;
    }

    public static int ComputeHash(this Type type) => ((object) type).ToString().ComputeHash();

    /// <summary>
    /// Overloads share a declaring type and name, so they get the same hash.
    /// </summary>
    public static int ComputeHash(this MethodInfo mtd) => (mtd.DeclaringType + "." + mtd.Name).ComputeHash();

    public static int ComputeHash(this string str)
    {
      // Two callers can both miss and compute, but they store the same value. The cache is never
      // cleared, and a null str throws.
      if (!HashHelper.CalculatedHashses.ContainsKey(str))
        HashHelper.CalculatedHashses[str] = Encoding.BigEndianUnicode.GetBytes(str).ComputeHash();
      return HashHelper.CalculatedHashses[str];
    }
  }
}
