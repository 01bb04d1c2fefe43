/// <summary>
/// Java-like font: the text windows need only its height in pixels.
/// </summary>
internal class J_Font
{
    private readonly int m_iHeight;

    public J_Font(int height)
    {
        m_iHeight = height;
    }

    public int getHeight()
    {
        return m_iHeight;
    }
}
