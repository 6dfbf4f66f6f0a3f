/*
 * Extension helpers: an in-place list shuffle and a generic clamp for IComparable values.
 */
using System;
using System.Collections.Generic;

public static class SomeUtils
{
    private static Random _random = new System.Random();

    /// <summary>
    /// Swaps each index with a random index anywhere in the list. newList is the same instance as
    /// someList, so the caller's list is shuffled and returned.
    /// </summary>
    public static List<T> RandomChilds<T>(this List<T> someList)
    {
        var newList = someList;
        for (var i = 0; i < someList.Count; i++)
        {
            var randomSlot = _random.Next(0, someList.Count);
            var tmpSlot = newList[randomSlot];
            newList[randomSlot] = newList[i];
            newList[i] = tmpSlot;
        }

        return newList;
    }

    /// <summary>
    /// For example, 12.Clamp(0, 10) returns 10 and -3.Clamp(0, 10) returns 0.
    /// </summary>
    public static T Clamp<T>(this T val, T min, T max) where T : IComparable<T>
    {
        if (val.CompareTo(min) < 0) return min;
        else if (val.CompareTo(max) > 0) return max;
        else return val;
    }
}
