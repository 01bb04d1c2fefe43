/*
 * Opens an 800 x 600 window filled by the canvas and focused on it, so keys go straight to the
 * game. createCanvas hands the first three arguments on as null-terminated byte strings.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

internal static class Program
{
    [STAThread]
    private static void Main(string[] args)
    {
        Form form = new Form();
        form.Text = "MainCanvas";
        form.ClientSize = new Size(800, 600);
        MainCanvas canvas = createCanvas(args);
        canvas.Dock = DockStyle.Fill;
        form.Controls.Add(canvas);
        form.ActiveControl = canvas;
        Application.Run(form);
    }

    /// <summary>The canvas, with up to three start files (CSV, DXF, XML) handed on as C strings.</summary>
    public static unsafe MainCanvas createCanvas(string[] args)
    {
        MainCanvas canvas = new MainCanvas();
        byte[][] a = new byte[3][];
        for (int i = 0; i < 3; i++)
        {
            // A missing argument becomes an empty string, so all three pointers are valid.
            a[i] = Encoding.Default.GetBytes((i < args.Length ? args[i] : "") + "\0");
        }
        // The buffers stay pinned only inside this block.
        fixed (byte* csv = a[0], dxf = a[1], xml = a[2])
        {
            canvas.setStartFile((sbyte*)csv, (sbyte*)dxf, (sbyte*)xml);
        }
        return canvas;
    }
}
