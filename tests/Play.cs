using System;
using System.Drawing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a game as the program does and plays input through its frames.</summary>
internal static class Play
{
    /// <summary>A canvas of 800 x 600 past its title, on the 256 x 256 map.</summary>
    public static MainCanvas start()
    {
        Array.Clear(MainCanvas.m_sbaKey, 0, 20);
        Array.Clear(Module1.m_swaKeyState, 0, 256);
        MainCanvas c = Program.createCanvas(new string[0]);
        c.ClientSize = new Size(800, 600);
        press(c, 4);
        return c;
    }

    /// <summary>Presses and releases the key of slot i around one frame.</summary>
    public static void press(MainCanvas c, int i)
    {
        c.keyPressed(MainCanvas.m_iaKA[i]);
        c.run(30);
        c.keyReleased(MainCanvas.m_iaKA[i]);
    }

    /// <summary>Lays rails from (y, x) to the next (y, x), each pair of points one rail, at height 0.</summary>
    public static void rails(params int[] a)
    {
        Rail.m_max = a.Length / 4;
        Rail.m_iaSZ = new int[Rail.m_max];
        Rail.m_iaEZ = new int[Rail.m_max];
        Rail.m_iaSY = new int[Rail.m_max];
        Rail.m_iaSX = new int[Rail.m_max];
        Rail.m_iaEY = new int[Rail.m_max];
        Rail.m_iaEX = new int[Rail.m_max];
        for (int r = 0; r < Rail.m_max; r++)
        {
            Rail.m_iaSY[r] = a[r * 4];
            Rail.m_iaSX[r] = a[r * 4 + 1];
            Rail.m_iaEY[r] = a[r * 4 + 2];
            Rail.m_iaEX[r] = a[r * 4 + 3];
        }
    }

    public static void trains(int[] price, int[] ym)
    {
        Train.m_max = price.Length;
        Train.m_iaPrice = price;
        Train.m_iaYM = ym;
    }
}
