// Stand-in for the OpenGL window context of the 3D views (m_gl). The renderer is not rebuilt:
// the 3D modes draw the same picture as the map, so no ground is ever cached here.
internal unsafe class GLWnd
{
    public void* m_hDC;
    public int[] m_iaGroundID;
}
