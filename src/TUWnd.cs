/// <summary>
/// Text windows, indexed by id (0 stands for no window): position, width and the text ids of
/// their rows.
/// </summary>
internal class TUWnd
{
    public static int[] m_iaY = new int[1];
    public static int[] m_iaX = new int[1];
    public static int[] m_iaV = new int[1];
    public static int[][] m_iaaText = { new int[0] };

    /// <summary>The text id of row i of window w, -1 when there is no such row.</summary>
    public static int getText(int w, int i)
    {
        return i >= 0 && i < m_iaaText[w].Length ? m_iaaText[w][i] : -1;
    }

    public static void swapTextColor(int w, int i)
    {
        TUW_Text.swapColor(getText(w, i));
    }
}
