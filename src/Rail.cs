using System;

/// <summary>
/// Rails: straight pieces from a start point (SZ, SY, SX) to an end point (EZ, EY, EX) in rail
/// units, indexed by id. A direction is the (dy, dx) sign pair of a piece.
/// </summary>
internal static class Rail
{
    public static int m_max;
    public static int[] m_iaSZ = new int[0];
    public static int[] m_iaSY = new int[0];
    public static int[] m_iaSX = new int[0];
    public static int[] m_iaEZ = new int[0];
    public static int[] m_iaEY = new int[0];
    public static int[] m_iaEX = new int[0];

    public static int getVectorY(int r)
    {
        return Math.Sign(m_iaEY[r] - m_iaSY[r]);
    }

    public static int getVectorX(int r)
    {
        return Math.Sign(m_iaEX[r] - m_iaSX[r]);
    }

    /// <summary>Both directions along rail r, as (dy, dx) pairs.</summary>
    public static int[] getAllDVYX(int r)
    {
        return new int[] { getVectorY(r), getVectorX(r), -getVectorY(r), -getVectorX(r) };
    }

    /// <summary>The directions leading away from a point along the rails that end there.</summary>
    public static int[] getAllDVYX(int z, int y, int x)
    {
        int[] a = new int[0];
        for (int r = 0; r < m_max; r++)
        {
            if (isEnd(r, 0, z, y, x))
            {
                a = TUJLib.arrayadd(a, new int[] { getVectorY(r), getVectorX(r) });
            }
            if (isEnd(r, 1, z, y, x))
            {
                a = TUJLib.arrayadd(a, new int[] { -getVectorY(r), -getVectorX(r) });
            }
        }
        return TUJLib.eraseRepeatN(a, 2);
    }

    /// <summary>z for a point at any height.</summary>
    private const int ANY_Z = int.MinValue;

    /// <summary>Whether end e of rail r (0 start, 1 end) is the point.</summary>
    private static bool isEnd(int r, int e, int z, int y, int x)
    {
        return e == 0 ? (z == ANY_Z || m_iaSZ[r] == z) && m_iaSY[r] == y && m_iaSX[r] == x
            : (z == ANY_Z || m_iaEZ[r] == z) && m_iaEY[r] == y && m_iaEX[r] == x;
    }

    /// <summary>The rails whose start or end is at (y, x) at any height, null when none.</summary>
    public static int[] getAll_StartEnd(int y, int x)
    {
        int[] a = searchRailEnd(ANY_Z, y, x);
        return a[0] < 0 ? null : Array.FindAll(a, r => r >= 0);
    }

    /// <summary>The rails whose ends meet at a point, padded with -1 to at least 3 slots.</summary>
    public static int[] searchRailEnd(int z, int y, int x)
    {
        int[] a = new int[0];
        for (int r = 0; r < m_max; r++)
        {
            if (isEnd(r, 0, z, y, x) || isEnd(r, 1, z, y, x))
            {
                a = TUJLib.arrayadd(a, r);
            }
        }
        while (a.Length < 3)
        {
            a = TUJLib.arrayadd(a, -1);
        }
        return a;
    }

    /// <summary>The i-th other rail with an end at the end point of r, -1 when none.</summary>
    public static int getConnect(int r, int i)
    {
        if (r < 0)
        {
            return -1;
        }
        int[] a = searchRailEnd(m_iaEZ[r], m_iaEY[r], m_iaEX[r]);
        a = Array.FindAll(a, c => c >= 0 && c != r);
        return i < a.Length ? a[i] : -1;
    }

    /// <summary>The rails that cross cell (y, x), null when none.</summary>
    public static int[] getAllM(int y, int x, byte be)
    {
        int[] a = null;
        for (int r = 0; r < m_max; r++)
        {
            if (getCrossM(r, y, x) >= 0)
            {
                a = TUJLib.arrayadd(a, r);
            }
        }
        return a;
    }

    /// <summary>
    /// How rail r crosses cell (y, x): bit 0 when it starts there, bit 1 when it ends there, 0
    /// when it only passes through, -1 when it does not touch the cell.
    /// </summary>
    public static int getCrossM(int r, int y, int x)
    {
        // Clips the piece to the cell's square; it touches the cell when something is left.
        double t0 = 0.0;
        double t1 = 1.0;
        double[] p = { m_iaSY[r] - m_iaEY[r], m_iaEY[r] - m_iaSY[r], m_iaSX[r] - m_iaEX[r], m_iaEX[r] - m_iaSX[r] };
        double[] q = { m_iaSY[r] - y * 100, y * 100 + 100 - m_iaSY[r], m_iaSX[r] - x * 100, x * 100 + 100 - m_iaSX[r] };
        for (int i = 0; i < 4; i++)
        {
            if (p[i] == 0.0 && q[i] < 0.0)
            {
                return -1;
            }
            if (p[i] < 0.0)
            {
                t0 = Math.Max(t0, q[i] / p[i]);
            }
            else if (p[i] > 0.0)
            {
                t1 = Math.Min(t1, q[i] / p[i]);
            }
        }
        if (t0 > t1)
        {
            return -1;
        }
        int c = 0;
        if (m_iaSY[r] / 100 == y && m_iaSX[r] / 100 == x)
        {
            c |= 1;
        }
        if (m_iaEY[r] / 100 == y && m_iaEX[r] / 100 == x)
        {
            c |= 2;
        }
        return c;
    }
}
