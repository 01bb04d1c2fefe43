using System;

internal static class FastMath
{
    /// <summary>Cosine of an angle in degrees.</summary>
    public static float cos(float deg)
    {
        return (float)Math.Cos(deg * Math.PI / 180.0);
    }
}
