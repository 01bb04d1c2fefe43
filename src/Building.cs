/// <summary>
/// Buildings on the map: the owner of each cell (1 = the player, 0 = nobody), indexed
/// y * Map.m_mx + x.
/// </summary>
internal static class Building
{
    public static int[] m_iaOwner = new int[0];

    public static int isOwner(int y, int x)
    {
        return m_iaOwner[y * Map.m_mx + x] == 1 ? 1 : 0;
    }

    public static void remove(int y, int x)
    {
        m_iaOwner[y * Map.m_mx + x] = 0;
    }
}
