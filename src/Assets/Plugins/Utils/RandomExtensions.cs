/*
 * These extensions scale Random.NextDouble's [0, 1) output linearly into [min, max), and the float
 * variant narrows that double.
 */
using System;

public static class RandomExts
{
    public static double NextDouble(this Random self, double min, double max)
    {
        return self.NextDouble() * (max - min) + min;
    }

    public static float NextFloat(this Random self, float min, float max)
    {
        return (float) self.NextDouble(min, max);
    }
}
