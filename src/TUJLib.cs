/// <summary>
/// Helpers for growing int arrays and flat lists of records.
/// </summary>
internal static class TUJLib
{
    /// <summary>a with v appended; a null a counts as empty.</summary>
    public static int[] arrayadd(int[] a, int v)
    {
        return arrayadd(a, new int[] { v });
    }

    public static int[] arrayadd(int[] a, int[] b)
    {
        if (a == null)
        {
            a = new int[0];
        }
        int[] r = new int[a.Length + b.Length];
        a.CopyTo(r, 0);
        b.CopyTo(r, a.Length);
        return r;
    }

    /// <summary>The index of the (y, x) pair in a flat pair list, -1 when absent.</summary>
    public static int searchIndex2(int[] a, int y, int x)
    {
        for (int i = 0; i + 1 < a.Length; i += 2)
        {
            if (a[i] == y && a[i + 1] == x)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>a as records of n ints, each kept only where it first stands.</summary>
    public static int[] eraseRepeatN(int[] a, int n)
    {
        int[] r = new int[0];
        for (int i = 0; i + n <= a.Length; i += n)
        {
            bool seen = false;
            for (int j = 0; j < r.Length && !seen; j += n)
            {
                seen = true;
                for (int k = 0; k < n; k++)
                {
                    seen &= r[j + k] == a[i + k];
                }
            }
            if (!seen)
            {
                int[] rec = new int[n];
                System.Array.Copy(a, i, rec, 0, n);
                r = arrayadd(r, rec);
            }
        }
        return r;
    }
}
