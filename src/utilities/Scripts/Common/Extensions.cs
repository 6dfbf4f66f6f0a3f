/*
 * Weighted random pick over an array, using the matching entry of percents as each element's
 * weight. A length mismatch is only logged.
 */
using UnityEngine;
using System;

public static class Extensions {

    [ContextMenu("Randomize Weather")]
    public static T PickRandomWithPercents<T>(this T[] data, float[] percents)
    {
        if (data.Length != percents.Length)
        {
            Debug.LogWarning("Different Length");
        }

        T returnType = default(T);

        float randomV = UnityEngine.Random.value;
        float sum = 0;
        for (int i = 0; i < data.Length; i++)   // sum of percents
        {
            sum += percents[i];
        }
        // A roll of 0.5 with weights {1, 3} scales to 2. The running sum reaches 1 and then 4, so
        // index 1 is chosen. A roll of exactly 1, or weights that are all zero, match no element
        // and return default(T).
        randomV *= sum;     // get random number
        sum = 0;
        for (int i = 0; i < data.Length; i++)
        {
            sum += percents[i];
            if (randomV < sum)  // choose random condition type
            {
                returnType = data[i];
                break;
            }
        }
        return returnType;
    }
}
