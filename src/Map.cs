/// <summary>
/// The map: m_my rows and m_mx columns of cells, each 100 rail units wide, with a height and a
/// type per cell (flat arrays indexed y * m_mx + x).
/// </summary>
internal static class Map
{
    public static int m_my;
    public static int m_mx;
    public static int[] m_iaZ = new int[0];
    public static int[] m_iaTyp = new int[0];

    public static int getRYMax()
    {
        return m_my * 100;
    }

    public static int getRXMax()
    {
        return m_mx * 100;
    }

    public static int getZ(int y, int x)
    {
        return m_iaZ[y * m_mx + x];
    }

    /// <summary>Height at a rail point; a point on the far edge belongs to the last cell.</summary>
    public static int getZ_RYX(int ry, int rx)
    {
        int y = ry / 100;
        int x = rx / 100;
        return getZ(y < m_my ? y : m_my - 1, x < m_mx ? x : m_mx - 1);
    }
}
