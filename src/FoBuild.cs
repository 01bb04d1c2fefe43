/// <summary>
/// Platform (form) building on the rails.
/// </summary>
internal static class FoBuild
{
    /// <summary>The rails that run through rail point (ry, rx), ends included; null when none.</summary>
    public static int[] getAll_RYX(int ry, int rx)
    {
        int[] a = null;
        for (int r = 0; r < Rail.m_max; r++)
        {
            long dy = Rail.m_iaEY[r] - Rail.m_iaSY[r];
            long dx = Rail.m_iaEX[r] - Rail.m_iaSX[r];
            long py = ry - Rail.m_iaSY[r];
            long px = rx - Rail.m_iaSX[r];
            long dot = py * dy + px * dx;
            if (py * dx == px * dy && dot >= 0 && dot <= dy * dy + dx * dx)
            {
                a = TUJLib.arrayadd(a, r);
            }
        }
        return a;
    }

    /// <summary>The height of rail r at rail point (ry, rx) on it, between its two ends.</summary>
    public static int getZ(int r, int ry, int rx)
    {
        long dy = Rail.m_iaEY[r] - Rail.m_iaSY[r];
        long dx = Rail.m_iaEX[r] - Rail.m_iaSX[r];
        long len = dy * dy + dx * dx;
        if (len == 0)
        {
            return Rail.m_iaSZ[r];
        }
        long dot = (ry - Rail.m_iaSY[r]) * dy + (rx - Rail.m_iaSX[r]) * dx;
        return (int)(Rail.m_iaSZ[r] + (Rail.m_iaEZ[r] - Rail.m_iaSZ[r]) * dot / len);
    }
}
