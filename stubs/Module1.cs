// The Windows, C runtime and OpenGL imports that MainCanvas calls. atoi and strchr are the C
// runtime's own (msvcrt, which Mono maps to libc). The rest are stand-ins: the key state comes from
// the Windows Forms key events, files are real files opened through .NET, and wglMakeCurrent is a
// plain OpenGL stand-in (the renderer itself is not rebuilt).
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

internal static unsafe class Module1
{
    /// <summary>The GL rendering context; the stand-in renderer never makes one.</summary>
    public static void* g_hRC;

    /// <summary>Per virtual key: negative while down, set by Canvas from the key events.</summary>
    public static short[] m_swaKeyState = new short[256];

    private static readonly List<FileStream> s_files = new List<FileStream>();
    private static readonly void* INVALID_HANDLE_VALUE = (void*)-1;

    public static short GetKeyState(int nVirtKey)
    {
        return m_swaKeyState[nVirtKey & 255];
    }

    /// <summary>Opens an existing file to read; the handle is its place in s_files plus one.</summary>
    public static void* CreateFileA(sbyte* lpFileName, uint dwDesiredAccess, uint dwShareMode,
        int lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, int hTemplateFile)
    {
        try
        {
            s_files.Add(new FileStream(new string(lpFileName), FileMode.Open, FileAccess.Read, (FileShare)dwShareMode));
        }
        catch (System.Exception)
        {
            // Windows answers any file that cannot be opened with an invalid handle.
            return INVALID_HANDLE_VALUE;
        }
        return (void*)s_files.Count;
    }

    public static uint GetFileSize(void* hFile, uint* lpFileSizeHigh)
    {
        FileStream f = getFile(hFile);
        if (f == null)
        {
            return 0xFFFFFFFF;
        }
        if (lpFileSizeHigh != null)
        {
            *lpFileSizeHigh = (uint)(f.Length >> 32);
        }
        return (uint)f.Length;
    }

    public static int CloseHandle(void* hObject)
    {
        FileStream f = getFile(hObject);
        if (f == null)
        {
            return 0;
        }
        f.Dispose();
        s_files[(int)hObject - 1] = null;
        return 1;
    }

    private static FileStream getFile(void* h)
    {
        long i = (long)h - 1;
        return i >= 0 && i < s_files.Count ? s_files[(int)i] : null;
    }

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    public static extern int atoi(sbyte* s);

    [DllImport("msvcrt", CallingConvention = CallingConvention.Cdecl)]
    public static extern sbyte* strchr(sbyte* s, int c);

    public static int wglMakeCurrent(void* hdc, void* hglrc)
    {
        return 1;
    }
}
