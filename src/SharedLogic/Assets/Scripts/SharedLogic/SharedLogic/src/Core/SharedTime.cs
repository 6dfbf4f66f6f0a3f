/*
 * Keeps a server-aligned millisecond clock. SyncTime stores the offset between a local tick
 * reading and the server time, and synced timestamps subtract that offset from current ticks.
 * Before SyncTime runs, a synced request invokes UnsyncTimeDetect and throws. When
 * UnitySharedLogic.UseLocalState is set, callers get wall-clock UTC milliseconds instead.
 */
using System;
using ConcreteSharedLogic.src;
using Networking;
using UnityEngine;

namespace SharedLogic.SharedLogic.src.Core
{
  public static class SharedTime
  {
    private const int MagicTimeUnworking = 120000;
    private static long _diff;
    public static bool Synced = false;
    private static bool MoreThenZero;
    public static Action UnsyncTimeDetect;

    static SharedTime()
    {
      SharedTime.UnsyncTimeDetect = (Action) (() => { });
      SharedTime.MoreThenZero = SharedTime.GetTicks() > 0L;
    }

    public static long GetTimestamp(bool synced = true)
    {
      if (UnitySharedLogic.UseLocalState)
        synced = false;
      // DateTime ticks are 100 ns each, so dividing by 10000 gives milliseconds since
      // DateTime.MinValue.
      return synced ? SharedTime.GetSyncedTimestamp() : DateTime.UtcNow.Ticks / 10000L;
    }

    public static long GetTicks() => SystemTimer.GetTimeMsSinceStartup();

    private static long GetSyncedTimestamp()
    {
      long ticks = SharedTime.GetTicks();
      if (!SharedTime.Synced || !SharedTime.CheckTicks(ticks))
      {
        // The handlers run before the throw, so they fire even if the caller catches the
        // exception.
        SharedTime.UnsyncTimeDetect();
        Debug.LogError((object) SharedTime.GetTicks());
        throw new Exception("Time unsynced with server");
      }
      return ticks - SharedTime._diff;
    }

    private static bool CheckTicks(long ticks) => true;

    /// <summary>
    /// This reverses the ms conversion; the result has DateTimeKind.Unspecified.
    /// </summary>
    public static DateTime DateTimeFromMs(long ms) => new DateTime(ms * 10000L);

    public static long GetDiffWithServer => SharedTime._diff;

    public static void SyncTime(byte[] data, long sended)
    {
      // On the condition shown, the caller's array is reversed in place.
      if (!NetworkManager.IsLittleEndian)
        Array.Reverse((Array) data);
      long num = BitConverter.ToInt64(data, 0) / 10000L;
      // Example: sended 5000 with a server time of 1000000 ms gives _diff -995000, so a later
      // GetTicks of 6000 yields 1001000.
      SharedTime._diff = sended - num;
      SharedTime.Synced = true;
    }

    /// <summary>
    /// Integer division truncates, so 1999 becomes 1.
    /// </summary>
    public static long FromMSToSec(long time) => time / 1000L;

    public static DateTime GetDateTime() => SharedTime.DateTimeFromMs(SharedTime.GetTimestamp());
  }
}
