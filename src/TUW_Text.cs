using System;

/// <summary>
/// The texts that the text windows show, indexed by id: the string, its fore and back colours
/// (0xRRGGBB).
/// </summary>
internal static class TUW_Text
{
    public static string[] m_sa = new string[0];
    public static int[] m_iaF = new int[0];
    public static int[] m_iaB = new int[0];

    public static int add(string s)
    {
        Array.Resize(ref m_sa, m_sa.Length + 1);
        m_sa[m_sa.Length - 1] = s;
        m_iaF = TUJLib.arrayadd(m_iaF, 0x000000);
        m_iaB = TUJLib.arrayadd(m_iaB, 0xFFFFFF);
        return m_sa.Length - 1;
    }

    /// <summary>Swaps the fore and back colours of a text; -1, no text, is left alone.</summary>
    public static void swapColor(int id)
    {
        if (id < 0)
        {
            return;
        }
        int c = m_iaF[id];
        m_iaF[id] = m_iaB[id];
        m_iaB[id] = c;
    }
}
