/// <summary>
/// Java-like string.
/// </summary>
internal class J_String
{
    private string m_s = "";

    /// <summary>Copies a null-terminated C string.</summary>
    public unsafe void op_Assign(sbyte* s)
    {
        m_s = new string(s);
    }

    public override string ToString()
    {
        return m_s;
    }
}
