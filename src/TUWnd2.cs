using System;

/// <summary>
/// The text windows' commands. Sizes are size words: the low 12 bits are pixels, and bit 0x2000
/// grows the window to fit its rows. A row is 13/12 of the window's font high, the first one
/// 1/6 of the font below the window's top.
/// </summary>
internal class TUWnd2 : TUWnd
{
    public static int[] m_iaVW = new int[1];
    public static int[] m_iaF = new int[1];
    public static int[] m_ia2Pos = new int[1];
    public static int[] m_iaOn = new int[1];
    public static int[] m_iaFont = new int[1];
    private static int m_iScreenH;
    private static int m_iScreenW;
    private static int m_iFont = 12;

    /// <summary>A new window; typ 0 shows at once, a command window (1) waits for startCmd.</summary>
    public static int add(int y, int x, int v, int w, int typ)
    {
        m_iaY = TUJLib.arrayadd(m_iaY, y);
        m_iaX = TUJLib.arrayadd(m_iaX, x);
        m_iaV = TUJLib.arrayadd(m_iaV, v);
        m_iaVW = TUJLib.arrayadd(m_iaVW, w);
        m_iaF = TUJLib.arrayadd(m_iaF, 0xC0C0C0);
        m_ia2Pos = TUJLib.arrayadd(m_ia2Pos, 0);
        m_iaOn = TUJLib.arrayadd(m_iaOn, typ == 0 ? 1 : 0);
        m_iaFont = TUJLib.arrayadd(m_iaFont, m_iFont);
        Array.Resize(ref m_iaaText, m_iaaText.Length + 1);
        m_iaaText[m_iaaText.Length - 1] = new int[0];
        return m_iaaText.Length - 1;
    }

    public static void erase(int w)
    {
        m_iaOn[w] = 0;
        m_iaaText[w] = new int[0];
    }

    public static void startCmd(int w)
    {
        m_iaOn[w] = 1;
        m_ia2Pos[w] = 0;
    }

    public static void endCmd(int w)
    {
        m_iaOn[w] = 0;
    }

    /// <summary>Sets the rows of window w; a row that was there keeps its text and colours.</summary>
    public static void setTexts(int w, string[] sa)
    {
        int[] a = new int[sa.Length];
        for (int i = 0; i < sa.Length; i++)
        {
            a[i] = getText(w, i) >= 0 ? getText(w, i) : TUW_Text.add("");
            TUW_Text.m_sa[a[i]] = sa[i];
        }
        m_iaaText[w] = a;
    }

    /// <summary>The width of window w in pixels.</summary>
    public static int getSizeV(int w)
    {
        int v = m_iaV[w] & 0xFFF;
        for (int i = 0; (m_iaV[w] & 0x2000) != 0 && getText(w, i) >= 0; i++)
        {
            v = Math.Max(v, (TUW_Text.m_sa[getText(w, i)].Length + 1) * m_iaFont[w] * 2 / 3);
        }
        return v;
    }

    /// <summary>The height of window w in pixels.</summary>
    public static int getSizeW(int w)
    {
        int h = m_iaVW[w] & 0xFFF;
        if ((m_iaVW[w] & 0x2000) != 0)
        {
            h = Math.Max(h, m_iaaText[w].Length * (m_iaFont[w] * 13 / 12) + m_iaFont[w] / 3);
        }
        return h;
    }

    /// <summary>The row of window w under screen point (y, x), -1 when none.</summary>
    public static int searchTextIndex(int w, int y, int x)
    {
        int f = m_iaFont[w];
        if (x < m_iaX[w] || x >= m_iaX[w] + getSizeV(w) || y < m_iaY[w])
        {
            return -1;
        }
        int i = (y - m_iaY[w] - f / 6) / (f * 13 / 12);
        return getText(w, i) >= 0 ? i : -1;
    }

    /// <summary>Gives every window the font and moves it back inside a screen of h x w.</summary>
    public static void _wm_size(int h, int w, int font)
    {
        m_iScreenH = h;
        m_iScreenW = w;
        m_iFont = font;
        for (int n = 1; n < m_iaY.Length; n++)
        {
            m_iaFont[n] = font;
            m_iaY[n] = Math.Max(0, Math.Min(m_iaY[n], h - getSizeW(n)));
            m_iaX[n] = Math.Max(0, Math.Min(m_iaX[n], w - getSizeV(n)));
        }
    }

    /// <summary>Lays window w over the screen below one line of fontH.</summary>
    public static void _wm_size_main(int w, int fontH)
    {
        m_iaY[w] = fontH;
        m_iaX[w] = 0;
        m_iaV[w] = Math.Min(m_iScreenW, 0xFFF);
        m_iaVW[w] = Math.Min(Math.Max(m_iScreenH - fontH, 0), 0xFFF);
    }

    public static void setTextFont(int w, int fontH)
    {
        m_iaFont[w] = fontH;
    }
}
