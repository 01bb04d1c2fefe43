/// <summary>
/// Rail junctions, indexed by id.
/// </summary>
internal static class Bunki
{
    public static short[] m_z = new short[0];
}
