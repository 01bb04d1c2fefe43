/*
 * Adapts a double-buffered Windows Forms control to abstract canvas calls: key, mouse, wheel,
 * resize and paint events go to abstract handlers, with pointer positions passed as (y, x), and a
 * 30 ms timer calls run with the milliseconds measured since its previous tick. Key events also
 * keep Module1.m_swaKeyState up to date, which GetKeyState reads.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// J2ME-style canvas on a double-buffered Windows Forms control. It turns the control's key,
/// mouse, resize, paint and timer events into the calls below, which MainCanvas handles.
/// </summary>
internal abstract class Canvas : UserControl
{
    private readonly Timer m_timer = new Timer();
    /// <summary>
    /// TickCount at the last run call, first set in the constructor, so run gets the measured gap
    /// even when a tick comes late.
    /// </summary>
    private int m_iTick;

    public Canvas()
    {
        DoubleBuffered = true;
        m_iTick = Environment.TickCount;
        m_timer.Interval = 30;
        m_timer.Tick += (sender, e) =>
        {
            int t = Environment.TickCount;
            run(t - m_iTick);
            m_iTick = t;
        };
        m_timer.Start();
    }

    public void repaint()
    {
        Invalidate();
    }

    public int getWidth()
    {
        return ClientSize.Width;
    }

    public int getHeight()
    {
        return ClientSize.Height;
    }

    public abstract void keyPressed(int code);
    public abstract void keyReleased(int code);
    public abstract void pointerPressed(MouseButtons b, int y, int x);
    public abstract void pointerReleased(MouseButtons b);
    public abstract void pointerMoved(int y, int x);
    public abstract void wheelMoved(int notches);
    public abstract void sizeChanged();
    public abstract void paint(Graphics g);
    public abstract void run(int ms);

    protected override bool IsInputKey(Keys keyData)
    {
        // Claiming every key keeps arrows and Tab from moving focus, so they reach OnKeyDown.
        return true;
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // GetKeyState reads the state that the key messages leave, as in Windows.
        Module1.m_swaKeyState[e.KeyValue & 255] = -128;
        // The state is written before the handler runs, so a GetKeyState call inside keyPressed
        // already sees the key down.
        keyPressed(e.KeyValue);
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        Module1.m_swaKeyState[e.KeyValue & 255] = 0;
        keyReleased(e.KeyValue);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Taking focus on a click makes later key events come to this control.
        Focus();
        pointerPressed(e.Button, e.Y, e.X);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
        pointerReleased(e.Button);
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        pointerMoved(e.Y, e.X);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        // A notch is 120, and integer division drops a partial notch, so a delta of 60 gives 0.
        wheelMoved(e.Delta / 120);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        sizeChanged();
        repaint();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        paint(e.Graphics);
    }
}
