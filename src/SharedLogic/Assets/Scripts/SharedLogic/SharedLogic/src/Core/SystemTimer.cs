/*
 * Gives the milliseconds elapsed since this class was first used, measured with a Stopwatch.
 */
using System.Diagnostics;

namespace SharedLogic.SharedLogic.src.Core
{
  public static class SystemTimer
  {
    private static readonly Stopwatch Watch = Stopwatch.StartNew();

    public static long GetTimeMsSinceStartup() => SystemTimer.Watch.ElapsedMilliseconds;
  }
}
