/// <summary>
/// The player's trains, indexed by id: purchase price and the month (game date) of purchase.
/// </summary>
internal static class Train
{
    public static int m_max;
    public static int[] m_iaPrice = new int[0];
    public static int[] m_iaYM = new int[0];

    /// <summary>The price less a 120th of it per month of age, not below 0.</summary>
    public static int getValue(int n, int ym)
    {
        int age = ym - m_iaYM[n];
        return age < 120 ? (int)(m_iaPrice[n] - (long)m_iaPrice[n] * age / 120) : 0;
    }

    public static void sell(int n)
    {
        m_max--;
        for (int i = n; i < m_max; i++)
        {
            m_iaPrice[i] = m_iaPrice[i + 1];
            m_iaYM[i] = m_iaYM[i + 1];
        }
    }
}
