partial class MainCanvas : Canvas
{
    /// <summary>
    /// Sells train n at its value for the current month. 80% of the value goes to the funds and the
    /// remainder is added to m_la[12]. For a value of 1007, funds rise by 805 (8056 / 10) and
    /// m_la[12] by 202.
    /// </summary>
    public void sellTrain(int n)
    {
        // The value is read before Train.sell(n) at the end, so the sale is priced on the train as
        // it stood.
        int val = Train.getValue(n, getYM());
        // The full value comes off m_la[3].
        m_la[3] -= val;
        addFund(val * 8 / 10);
        m_la[12] += val - val * 8 / 10;
        Train.sell(n);
    }


    /// <summary>
    /// Adds the same amount to each of the three counters m_sdwa[6], m_sdwa[7] and m_sdwa[8].
    /// </summary>
    public void appropriateExpense(int v)
    {
        m_sdwa[6] += v;
        m_sdwa[7] += v;
        m_sdwa[8] += v;
    }


    /// <summary>
    /// Steps the arrow marker through the points that Rail.getAllDVYX lists as consecutive Y, X
    /// pairs. It returns 1 to confirm, -1 to cancel or 0. Any arrow pressed this frame, or one
    /// wheel notch, moves the marker to the next pair; all four arrows move it the same way.
    /// </summary>
    public int checkArrowKey()
    {
        int[] a = null;
        int b;
        // Only a slot value of 1 counts, which is a press first seen this frame, so holding an
        // arrow does not repeat.
        if (m_sbaKey[0] == 1 || m_sbaKey[1] == 1 || m_sbaKey[2] == 1 || m_sbaKey[3] == 1 || m_iMouseWheel != 0)
        {
            // One wheel notch is used per call, moving m_iMouseWheel one step toward zero; the
            // rest wait for later frames.
            m_iMouseWheel -= getSign(m_iMouseWheel);
            // With a rail index in m_iArrowR the points come from that rail. Otherwise they come
            // from the cursor's ground height and real Y, X, which checkCursorKeyR keeps in
            // m_sdwa[12], [13] and [14].
            if (m_iArrowR >= 0)
            {
                a = Rail.getAllDVYX(m_iArrowR);
            }
            else
            {
                a = Rail.getAllDVYX(m_sdwa[12], m_sdwa[13], m_sdwa[14]);
            }

            // The index of the current pair plus 2 is the next pair's Y, and past the last pair it
            // wraps to the first. With six entries and the marker on the last pair (index 4), b is
            // 6 and becomes 0.
            b = TUJLib.searchIndex2(a, m_iArrowY, m_iArrowX) + 2;

            if (b == a.Length)
            {
                b = 0;
            }

            m_iArrowY = a[b];
            m_iArrowX = a[b + 1];

            repaint();
        }

        int result;
        // Enter (slot 4) or a left click this frame confirms; Escape (slot 5) or a fresh right
        // click cancels. Confirm wins if both happen in one frame.
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            result = -1;
        }
        else
        {
            result = 0;
        }

        return result;
    }


    /// <summary>
    /// Moves the cursor and the view on the map for one frame of ms milliseconds. Below mode 3 of
    /// m_sba[5] the cursor moves a whole cell per key press and the view follows it in steps. From
    /// mode 3 on, held arrows glide the view along the rotation and the cursor cell is wherever the
    /// view centre lies. m_swa[4], [5] hold the cursor cell, m_sdwa[13], [14] its real position,
    /// m_sdwa[15], [16] the view centre in real units, and m_la[15], [16] a position in
    /// thousandths. Returns 1 to confirm, -1 to cancel, or 0 after passing the remaining keys to
    /// checkFunctionKey.
    /// </summary>
    public int checkCursorKeyM(int ms)
    {
        int a;
        int b;
        int d;
        int f;
        int g;
        int h;
        int i;
        int l;
        long m;
        long n;
        long o;
        long p;
        if (m_sba[5] < 3)
        {
            // Up (slot 0) raises the cursor one row while it stays below m_swa[0], the row count.
            // Once its cell reaches the band one font line and one cell below the top edge, the
            // view centre moves 100 real units. That is one cell at the default m_swa[6] of 100.
            if ((m_sbaKey[0] & 1) == 1)
            {
                if (m_swa[4] + 1 < m_swa[0])
                {
                    m_swa[4]++;
                    if (getCursorY(m_swa[4]) >= getHeight() - getFontSize() - m_iBlockSize)
                    {
                        m_sdwa[15] += 100;
                    }
                }
                // Any arrow press resets m_iMsgWait and repaints, even when the cursor is already
                // at the edge.
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[1] & 1) == 1)
            {
                if (m_swa[4] > 0)
                {
                    m_swa[4]--;
                    // The band kept clear at the bottom is one font line plus two for each unit in
                    // the low two bits of m_sba[4]. With 2 there, that is five lines.
                    i = m_sba[4] & 3;
                    i *= getFontSize() * 2;
                    if (getCursorY(m_swa[4]) < i + getFontSize())
                    {
                        m_sdwa[15] -= 100;
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[2] & 1) == 1)
            {
                if (m_swa[5] > 0)
                {
                    m_swa[5]--;
                    // Left scrolls once the cell's left edge is within one cell of the screen's
                    // left side.
                    if (getCursorX(m_swa[5]) < m_iBlockSize)
                    {
                        m_sdwa[16] -= 100;
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[3] & 1) == 1)
            {
                if (m_swa[5] + 1 < m_swa[1])
                {
                    m_swa[5]++;
                    // Right scrolls once the cell is past two cells from the screen's right side.
                    if (getCursorX(m_swa[5]) > getWidth() - m_iBlockSize * 2)
                    {
                        m_sdwa[16] += 100;
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            // A mouse move puts the cursor on the cell under the pointer in modes 0 and 1; in mode
            // 2 it only repaints. The pointer's Y counts down from the top, so it is flipped to
            // count up from the bottom as the map does.
            if (m_bMouseMove != 0)
            {
                if (m_sba[5] < 2)
                {
                    m_bMouseMove = 0;
                    m_swa[4] = (short)(getMYfromSY(getHeight() - m_iMouseY - 1));
                    m_swa[5] = (short)(getMXfromSX(m_iMouseX));

                    // The cell is clamped to 0 at the low end and to Map.m_my, Map.m_mx at the
                    // high end.
                    if (m_swa[4] > 0)
                    {
                        m = m_swa[4];
                    }
                    else
                    {
                        m = 0;
                    }

                    m_swa[4] = (short)(m);

                    if (m_swa[5] > 0)
                    {
                        n = m_swa[5];
                    }
                    else
                    {
                        n = 0;
                    }

                    m_swa[5] = (short)(n);

                    if (m_swa[4] < Map.m_my)
                    {
                        o = m_swa[4];
                    }
                    else
                    {
                        o = Map.m_my;
                    }

                    m_swa[4] = (short)(o);

                    if (m_swa[5] < Map.m_mx)
                    {
                        p = m_swa[5];
                    }
                    else
                    {
                        p = Map.m_mx;
                    }

                    m_swa[5] = (short)(p);
                }
                repaint();
            }

            // In modes 0 and 1 the thousandths position follows the cursor cell: cell 7 with
            // m_swa[6] of 100 gives 700000.
            if (m_sba[5] < 2)
            {
                m_la[15] = (long)(m_swa[4]) * m_swa[6] * 1000L;
                m_la[16] = (long)(m_swa[5]) * m_swa[6] * 1000L;
            }

            // The cursor's real position is its cell's corner, 700 for that cell.
            m_sdwa[13] = m_swa[4] * m_swa[6];
            m_sdwa[14] = m_swa[5] * m_swa[6];
        }
        else
        {
            // From mode 3 on, b and a collect this frame's move in thousandths along Y and X. Up
            // and Down move along the view direction (cosine and sine of the rotation m_swa[3]),
            // and Left and Right move across it. Speed grows with the zoom m_swa[2] and the frame
            // time. At zoom 30, 16 ms and rotation 0, Up gives b = -(30 · 16 · 1 · 50) = -24000,
            // which is 24 real units.
            b = 0;
            a = 0;

            // These tests use > 0, so a key held over many frames keeps moving, unlike the single
            // steps above.
            if (m_sbaKey[0] > 0)
            {
                b -= (int)(m_swa[2] * ms * get3DVY() * 50.0);
                a -= (int)(m_swa[2] * ms * get3DVX() * 50.0);
                m_iMsgWait = 0;
                repaint();
            }

            if (m_sbaKey[1] > 0)
            {
                b += (int)(m_swa[2] * ms * get3DVY() * 50.0);
                a += (int)(m_swa[2] * ms * get3DVX() * 50.0);
                m_iMsgWait = 0;
                repaint();
            }

            if (m_sbaKey[2] > 0)
            {
                b -= (int)(m_swa[2] * ms * get3DVX() * 50.0);
                a += (int)(m_swa[2] * ms * get3DVY() * 50.0);
                m_iMsgWait = 0;
                repaint();
            }

            if (m_sbaKey[3] > 0)
            {
                b += (int)(m_swa[2] * ms * get3DVX() * 50.0);
                a -= (int)(m_swa[2] * ms * get3DVY() * 50.0);
                m_iMsgWait = 0;
                repaint();
            }

            // The new position is clamped from 0 to one less than the map size in thousandths. A
            // 64-row map with m_swa[6] of 100 caps Y at 6399999, cell 63.
            if (b != 0 || a != 0)
            {
                m_la[15] += b;
                m_la[16] += a;
                m_iMsgWait = 0;

                if (0L > m_la[15])
                {
                    p = 0L;
                }
                else
                {
                    p = m_la[15];
                }

                m_la[15] = p;

                if (0L > m_la[16])
                {
                    o = 0L;
                }
                else
                {
                    o = m_la[16];
                }

                m_la[16] = o;

                if (m_swa[0] * (long)m_swa[6] * 1000L - 1L < m_la[15])
                {
                    n = m_swa[0] * (long)m_swa[6] * 1000L - 1L;
                }
                else
                {
                    n = m_la[15];
                }

                m_la[15] = n;

                if (m_swa[1] * (long)m_swa[6] * 1000L - 1L < m_la[16])
                {
                    m = m_swa[1] * (long)m_swa[6] * 1000L - 1L;
                }
                else
                {
                    m = m_la[16];
                }

                m_la[16] = m;

                // m_la[17], [18] mirror the position, and the cursor's real position is set to the
                // view centre itself.
                m_la[17] = m_la[15];
                m_la[18] = m_la[16];

                m_sdwa[15] = (int)(m_la[15] / 1000.0);
                m_sdwa[16] = (int)(m_la[16] / 1000.0);
                m_sdwa[13] = m_sdwa[15];
                m_sdwa[14] = m_sdwa[16];

                // The cursor cell is the position divided back down, so after the clamp it lies
                // within m_swa[0] rows and m_swa[1] columns.
                m_swa[4] = (short)(m_la[15] / m_swa[6] / 1000);
                m_swa[5] = (short)(m_la[16] / m_swa[6] / 1000);

                repaint();
            }

            if (m_bMouseMove != 0)
            {
                repaint();
            }
        }

        // Dragging with the left button held past its press frame (m_iMouseL 2) in modes 0 and 1
        // pans the view. The centre saved in pointerPressed moves by the pointer's travel, counted
        // in cells of 100 real units, and five times as far with Shift (key state 16 negative). Y
        // takes pointer minus start and X takes start minus pointer, because screen Y grows
        // downward while map Y grows upward; this way the map follows the pointer on both axes.
        // With 17-pixel cells, dragging 34 pixels right lowers the X centre by 200.
        if (m_iMouseL > 1 && m_bCursorMap != 0 && m_sba[5] < 2)
        {
            if (Module1.GetKeyState(16) < 0)
            {
                h = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * 100 / m_iBlockSize;
                g = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * 100 / m_iBlockSize;
            }
            else
            {
                h = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 100 / m_iBlockSize;
                g = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 100 / m_iBlockSize;
            }

            if (m_sdwa[15] != h || m_sdwa[16] != g)
            {
                m_sdwa[15] = h;
                m_sdwa[16] = g;
                repaint();
            }
        }

        // Without Shift, each positive wheel notch lowers the zoom and each negative one raises
        // it. With Shift the notches are left for checkFunctionKey, which changes game speed with
        // them.
        while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel--;

            // The step is an eighth of the zoom plus one, repeated until the cell size in pixels
            // changes, since renewBlockSize returns 0 when it does not. From 30, one step of 4
            // gives 26 and cells shrink from 17 to 15 pixels. Lowering stops at 1. In modes 2 and
            // up, renewBlockSize runs once per notch, because the mode test comes after the call.
            for (; m_swa[2] > 1 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel++;

            // Raising the zoom has no upper bound here.
            for (; renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        // With the rail type chooser open, Z and X (slots 6, 7), or a click on its "<" and ">"
        // rows, step m_iRailTyp down or up. It wraps within 11..19, or within 3..100 when plugin 7
        // is set.
        if (m_bRailTyp != 0)
        {
            f = 19;
            d = 11;
            if (isPlugin(7) != 0)
            {
                f = 100;
                d = 3;
            }

            if ((m_sbaKey[6] & 1) == 1)
            {
                m_iRailTyp--;
                if (m_iRailTyp < d)
                {
                    m_iRailTyp = f;
                }
                repaint();
            }

            if ((m_sbaKey[7] & 1) == 1)
            {
                m_iRailTyp++;
                if (m_iRailTyp > f)
                {
                    m_iRailTyp = d;
                }
                repaint();
            }

            // A click on either arrow row returns 0 at once, so the same click is not also read as
            // a confirm below.
            if (isMouseClickL() != 0)
            {
                l = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
                if (l == 0)
                {
                    m_iRailTyp--;
                    if (m_iRailTyp < d)
                    {
                        m_iRailTyp = f;
                    }
                    repaint();
                    return 0;
                }
                else if (l == 1)
                {
                    m_iRailTyp++;
                    if (m_iRailTyp > f)
                    {
                        m_iRailTyp = d;
                    }
                    repaint();
                    return 0;
                }
            }
        }

        // Function keys are only read in a frame with no confirm and no cancel.
        int result;
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_iMsgWait = 0;
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            m_iMsgWait = 0;
            result = -1;
        }
        else
        {
            checkFunctionKey(ms);
            result = 0;
        }

        return result;
    }


    /// <summary>
    /// Works like checkCursorKeyM, but the cursor moves in real units by the step m_swa[7], so it
    /// can sit between cell corners. The gliding speed also scales with m_swa[7] instead of 50. It
    /// ends by storing in m_sdwa[12] the ground height at the cursor's real position, which
    /// checkArrowKey reads. Returns 1, -1 or 0 the same way.
    /// </summary>
    public int checkCursorKeyR(int ms)
    {
        int a;
        int b;
        int d;
        int f;
        int h;
        int i;
        int l;
        int m;
        int n;
        long o;
        long p;
        long r;
        long s;
        long t;
        long v;
        long w;
        long x;
        if (m_sba[5] < 3)
        {
            m = 0;
            l = 0;

            // m and l record this frame's key move along Y and X; only a key move re-snaps the
            // thousandths position below.
            if ((m_sbaKey[0] & 1) == 1)
            {
                // Up stays at or below Map.getRYMax(). Right, by contrast, needs half a step of
                // room below Map.getRXMax() to move.
                if (m_sdwa[13] + m_swa[7] <= Map.getRYMax())
                {
                    m_sdwa[13] += m_swa[7];
                    m = m_swa[7];
                    if (getSYfromRY(m_sdwa[13]) >= getHeight() - getFontSize() - m_iBlockSize)
                    {
                        // Near an edge the view centre moves by the same step, keeping the cursor
                        // on screen.
                        m_sdwa[15] += m_swa[7];
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[1] & 1) == 1)
            {
                if (m_sdwa[13] > 0)
                {
                    m_sdwa[13] -= m_swa[7];
                    m = -m_swa[7];
                    // This bottom band counts text rows of 13/12 font heights, the row height
                    // paintWnd uses. It has two rows per unit in the low two bits of m_sba[4],
                    // plus one font line.
                    h = m_sba[4] & 3;
                    h *= getFontSize() * 2 * 13;
                    h /= 12;
                    if (getSYfromRY(m_sdwa[13]) < h + getFontSize())
                    {
                        m_sdwa[15] -= m_swa[7];
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[2] & 1) == 1)
            {
                if (m_sdwa[14] > 0)
                {
                    m_sdwa[14] -= m_swa[7];
                    l = -m_swa[7];
                    if (getSXfromRX(m_sdwa[14]) < m_iBlockSize)
                    {
                        m_sdwa[16] -= m_swa[7];
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if ((m_sbaKey[3] & 1) == 1)
            {
                if (m_sdwa[14] + m_swa[7] / 2 < Map.getRXMax())
                {
                    m_sdwa[14] += m_swa[7];
                    l = m_swa[7];
                    if (getSXfromRX(m_sdwa[14]) > getWidth() - m_iBlockSize * 2)
                    {
                        m_sdwa[16] += m_swa[7];
                    }
                }
                m_iMsgWait = 0;
                repaint();
            }

            if (m_bMouseMove != 0)
            {
                if (m_sba[5] < 2)
                {
                    m_bMouseMove = 0;

                    int ry = getRYfromSY(getHeight() - m_iMouseY - 1);
                    int rx = getRXfromSX(m_iMouseX);

                    // The point under the pointer snaps to the nearest multiple of the step: with
                    // step 50, 1234 becomes (1234 + 25) / 50 · 50 = 1250. Integer division
                    // truncates toward zero, and negatives are then clamped to 0. The top is
                    // clamped to Map.getRYMax() and Map.getRXMax().
                    m_sdwa[13] = (ry + m_swa[7] / 2) / m_swa[7] * m_swa[7];
                    m_sdwa[14] = (rx + m_swa[7] / 2) / m_swa[7] * m_swa[7];

                    if (m_sdwa[13] > 0)
                    {
                        ry = m_sdwa[13];
                    }
                    else
                    {
                        ry = 0;
                    }
                    m_sdwa[13] = ry;
                    if (m_sdwa[14] > 0)
                    {
                        rx = m_sdwa[14];
                    }
                    else
                    {
                        rx = 0;
                    }
                    m_sdwa[14] = rx;
                    if (m_sdwa[13] < Map.getRYMax())
                    {
                        ry = m_sdwa[13];
                    }
                    else
                    {
                        ry = Map.getRYMax();
                    }
                    m_sdwa[13] = ry;
                    if (m_sdwa[14] < Map.getRXMax())
                    {
                        rx = m_sdwa[14];
                    }
                    else
                    {
                        rx = Map.getRXMax();
                    }
                    m_sdwa[14] = rx;
                }

                repaint();
            }

            // The cursor cell is the real position divided by m_swa[6]: 1250 with 100 gives cell
            // 12.
            m_swa[4] = (short)(m_sdwa[13] / m_swa[6]);
            m_swa[5] = (short)(m_sdwa[14] / m_swa[6]);

            // After a key move the thousandths position snaps to that cell's corner, 1200000 for
            // cell 12.
            if (m != 0 || l != 0)
            {
                m_la[15] = m_swa[4] * (long)m_swa[6] * 1000L;
                m_la[16] = m_swa[5] * (long)m_swa[6] * 1000L;
            }
        }
        else
        {
            // Gliding works as in checkCursorKeyM, but into m_la[17], [18], truncating after each
            // term. At zoom 30, 16 ms, rotation 0 and step 50, Up gives -24000.
            b = 0;
            a = 0;

            if (m_sbaKey[0] > 0)
            {
                b = (int)(b + -m_swa[2] * ms * (double)get3DVY() * m_swa[7]);
                a = (int)(a + -m_swa[2] * ms * (double)get3DVX() * m_swa[7]);
            }
            if (m_sbaKey[1] > 0)
            {
                b = (int)(b + m_swa[2] * ms * (double)get3DVY() * m_swa[7]);
                a = (int)(a + m_swa[2] * ms * (double)get3DVX() * m_swa[7]);
            }
            if (m_sbaKey[2] > 0)
            {
                b = (int)(b + -m_swa[2] * ms * (double)get3DVX() * m_swa[7]);
                a = (int)(a + m_swa[2] * ms * (double)get3DVY() * m_swa[7]);
            }
            if (m_sbaKey[3] > 0)
            {
                b = (int)(b + m_swa[2] * ms * (double)get3DVX() * m_swa[7]);
                a = (int)(a + -m_swa[2] * ms * (double)get3DVY() * m_swa[7]);
            }

            // Here the upper clamp comes first and reaches the map size in thousandths itself; the
            // lower clamp to 0 follows.
            if (b != 0 || a != 0)
            {
                m_la[17] += b;
                m_la[18] += a;

                if (m_la[17] < Map.m_my * 100 * m_swa[6] * 10)
                {
                    x = m_la[17];
                }
                else
                {
                    x = Map.m_my * 100 * m_swa[6] * 10;
                }

                m_la[17] = x;

                if (m_la[18] < Map.m_mx * 100 * m_swa[6] * 10)
                {
                    w = m_la[18];
                }
                else
                {
                    w = Map.m_mx * 100 * m_swa[6] * 10;
                }

                m_la[18] = w;

                if (m_la[17] > 0L)
                {
                    v = m_la[17];
                }
                else
                {
                    v = 0L;
                }

                m_la[17] = v;

                if (m_la[18] > 0L)
                {
                    t = m_la[18];
                }
                else
                {
                    t = 0L;
                }

                m_la[18] = t;

                m_la[15] = m_la[17];
                m_la[16] = m_la[18];

                m_sdwa[15] = (int)(m_la[15] / 1000.0);
                m_sdwa[16] = (int)(m_la[16] / 1000.0);

                m_swa[4] = (short)(m_la[15] / m_swa[6] / 1000);
                m_swa[5] = (short)(m_la[16] / m_swa[6] / 1000);

                // The cursor's real position is rounded to the nearest 100. With m_swa[6] of 100,
                // 1234000 becomes 123400, then 1234, then (1234 + 50) / 100 · 100 = 1200.
                m_sdwa[13] = (int)((m_la[15] / 10 / m_swa[6] + 50) / 100 * 100);
                m_sdwa[14] = (int)((m_la[16] / 10 / m_swa[6] + 50) / 100 * 100);

                // m_lMCZ is the cursor cell's ground height times m_swa[6] · 10, kept at 0 or
                // above.
                m_lMCZ = Map.getZ(m_swa[4], m_swa[5]) * m_swa[6] * 10;

                if (m_lMCZ > 0L)
                {
                    s = m_lMCZ;
                }
                else
                {
                    s = 0L;
                }

                m_lMCZ = s;
                m_iMsgWait = 0;
                repaint();
            }

            if (m_bMouseMove != 0)
            {
                repaint();
            }

            if (m_sba[5] < 2)
            {
                if (0L > m_la[15])
                {
                    p = 0L;
                }
                else
                {
                    p = m_la[15];
                }

                m_la[15] = p;

                if (0L > m_la[16])
                {
                    o = 0L;
                }
                else
                {
                    o = m_la[16];
                }

                m_la[16] = o;

                if (m_swa[0] * (long)m_swa[6] * 1000L - 1L < m_la[15])
                {
                    r = m_swa[0] * (long)m_swa[6] * 1000L - 1L;
                }
                else
                {
                    r = m_la[15];
                }

                m_la[15] = r;

                if (m_swa[1] * (long)m_swa[6] * 1000L - 1L < m_la[16])
                {
                    t = m_swa[1] * (long)m_swa[6] * 1000L - 1L;
                }
                else
                {
                    t = m_la[16];
                }

                m_la[16] = t;

                m_swa[4] = (short)(m_la[15] / m_swa[6] / 1000);
                m_swa[5] = (short)(m_la[16] / m_swa[6] / 1000);

                m_sdwa[13] = (int)((m_la[15] / 10 / m_swa[6] + 50) / 100 * 100);
                m_sdwa[14] = (int)((m_la[16] / 10 / m_swa[6] + 50) / 100 * 100);
            }
        }

        // Drag panning and wheel zoom work exactly as in checkCursorKeyM.
        if (m_iMouseL > 1 && m_bCursorMap != 0 && m_sba[5] < 2)
        {
            if (Module1.GetKeyState(16) < 0)
            {
                i = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 5 * 100 / m_iBlockSize;
                h = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 5 * 100 / m_iBlockSize;
            }
            else
            {
                i = m_iMouseLRCY + (m_iMouseY - m_iMouseLY) * 100 / m_iBlockSize;
                h = m_iMouseLRCX + (m_iMouseLX - m_iMouseX) * 100 / m_iBlockSize;
            }

            if (m_sdwa[15] != i || m_sdwa[16] != h)
            {
                m_sdwa[15] = i;
                m_sdwa[16] = h;
                repaint();
            }
        }

        while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel--;

            for (; m_swa[2] > 1 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel++;

            for (; renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        // This is computed on every call after the moves, so m_sdwa[12] matches m_sdwa[13], [14]
        // when checkArrowKey reads it.
        m_sdwa[12] = Map.getZ_RYX(m_sdwa[13], m_sdwa[14]);

        // Rail type stepping works as in checkCursorKeyM.
        if (m_bRailTyp != 0)
        {
            f = 19;
            d = 11;
            if (isPlugin(7) != 0)
            {
                f = 100;
                d = 3;
            }

            if ((m_sbaKey[6] & 1) == 1)
            {
                m_iRailTyp--;
                if (m_iRailTyp < d)
                {
                    m_iRailTyp = f;
                }
                repaint();
            }

            if ((m_sbaKey[7] & 1) == 1)
            {
                m_iRailTyp++;
                if (m_iRailTyp > f)
                {
                    m_iRailTyp = d;
                }
                repaint();
            }

            if (isMouseClickL() != 0)
            {
                n = TUWnd2.searchTextIndex(m_iWndRailTyp, m_iMouseY, m_iMouseX);
                if (n == 0)
                {
                    m_iRailTyp--;
                    if (m_iRailTyp < d)
                    {
                        m_iRailTyp = f;
                    }
                    repaint();
                    return 0;
                }
                else if (n == 1)
                {
                    m_iRailTyp++;
                    if (m_iRailTyp > f)
                    {
                        m_iRailTyp = d;
                    }
                    repaint();
                    return 0;
                }
            }
        }

        int result;
        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            m_iMsgWait = 0;
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            m_iMsgWait = 0;
            result = -1;
        }
        else
        {
            checkFunctionKey(ms);
            result = 0;
        }

        return result;
    }


    /// <summary>
    /// Handles the keys that the two cursor handlers pass on: pause, game speed, zoom, the view
    /// values of the train, traveler and car views, and driving. When not driving it also handles
    /// rotation and 3D switching. ms is the same frame time the handler received.
    /// </summary>
    public void checkFunctionKey(int ms)
    {
        int i;
        int l;
        int m;
        int n;
        int o;
        int p;

        // Space (slot 11) or a Shift+middle click toggles the pause, and the middle button is
        // cleared once used. Without Shift, a middle click switches 3D further down, but only when
        // not driving.
        if (m_sbaKey[11] == 1)
        {
            changeStop();
        }

        if (m_iMouseM > 0 && Module1.GetKeyState(16) < 0)
        {
            m_iMouseM = 0;

            changeStop();
        }

        // F5 and F6 (slots 12, 13) step the game speed, and so do wheel notches with Shift held.
        // upSpeed and downSpeed keep it within 1..4.
        if (m_sbaKey[12] == 1)
        {
            downSpeed();
        }

        if (m_sbaKey[13] == 1)
        {
            upSpeed();
        }

        while (Module1.GetKeyState(16) < 0 && m_iMouseWheel > 0)
        {
            m_iMouseWheel--;
            downSpeed();
        }

        while (Module1.GetKeyState(16) < 0 && m_iMouseWheel < 0)
        {
            m_iMouseWheel++;
            upSpeed();
        }

        // Page Down and Page Up zoom by single units until the cell size in pixels changes.
        // Zooming in does not start once m_swa[2] is 115 or more.
        if ((m_sbaKey[14] & 1) == 1)
        {
            for (; m_swa[2] > 1 && renewBlockSize(-1) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        if ((m_sbaKey[15] & 1) == 1)
        {
            if (m_swa[2] < 115)
            {
                for (; renewBlockSize(1) == 0 && m_sba[5] < 2;)
                {
                }
            }

            repaint();
        }

        // Wheel zoom works as in the cursor handlers.
        while (m_iMouseWheel > 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel--;

            for (; m_swa[2] > 1 && renewBlockSize(-(m_swa[2] / 8 + 1)) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        while (m_iMouseWheel < 0 && Module1.GetKeyState(16) >= 0)
        {
            m_iMouseWheel++;

            for (; renewBlockSize(m_swa[2] / 8 + 1) == 0 && m_sba[5] < 2;)
            {
            }

            repaint();
        }

        // In the follow views, Up and Down change m_iVV, with Down acting only while it is above
        // 2. Left and Right change m_iVH.
        if (m_bTrainView != 0 || m_bTravelerView != 0 || m_bCarView != 0)
        {
            if ((m_sbaKey[0] & 1) == 1)
            {
                m_iVV++;
                repaint();
            }

            if ((m_sbaKey[1] & 1) == 1 && m_iVV > 2)
            {
                m_iVV--;
                repaint();
            }

            if ((m_sbaKey[2] & 1) == 1)
            {
                m_iVH--;
                repaint();
            }

            if ((m_sbaKey[3] & 1) == 1)
            {
                m_iVH++;
                repaint();
            }
        }

        // While driving, ms is scaled by the game speed factor 2^(m_sba[3] - 1). a = 2^(m_sba[17]
        // - 1) sets the handle limit a · 2000 and the speed floor a · 100 at full lock. At speed 2
        // and 16 ms, ms becomes 32 and a held Left turns the handle by 64 a frame.
        if (m_bDrive != 0)
        {
            int a = pow_2(m_sba[17] - 1);
            p = pow_2(m_sba[3] - 1);
            ms *= p;

            if ((m_sbaKey[0] & 1) == 1)
            {
                // Up and Down change the maximum speed by 2 · ms once per press, not while held,
                // and keep it at 0 or above.
                m_iDriveMaxSpeed += ms * 2;
                repaint();
            }

            if ((m_sbaKey[1] & 1) == 1)
            {
                m_iDriveMaxSpeed -= ms * 2;
                if (m_iDriveMaxSpeed < 0)
                {
                    m_iDriveMaxSpeed = 0;
                }
                repaint();
            }

            // Held Left and Right turn the handle toward its limit. With neither held, it returns
            // toward 0 by ms a frame without passing it: from 50 with ms 16 it goes to 34, from 10
            // straight to 0.
            if (m_sbaKey[2] > 0)
            {
                m_iDriveHandle += ms * 2;

                if (m_iDriveHandle < a * 2000)
                {
                    i = m_iDriveHandle;
                }
                else
                {
                    i = a * 2000;
                }

                m_iDriveHandle = i;
            }
            else if (m_sbaKey[3] > 0)
            {
                m_iDriveHandle -= ms * 2;

                if (m_iDriveHandle > a * -2000)
                {
                    n = m_iDriveHandle;
                }
                else
                {
                    n = a * -2000;
                }

                m_iDriveHandle = n;
            }
            else
            {
                if (ms < abs(m_iDriveHandle))
                {
                    l = ms;
                }
                else
                {
                    l = abs(m_iDriveHandle);
                }

                m_iDriveHandle -= l * getSign(m_iDriveHandle);
            }

            // At full lock the speed drops by ms a frame, down to a · 100.
            if (abs(m_iDriveHandle) == a * 2000 && m_iDriveSpeed > a * 100)
            {
                m_iDriveSpeed -= ms;

                if (m_iDriveSpeed > a * 100)
                {
                    o = m_iDriveSpeed;
                }
                else
                {
                    o = a * 100;
                }

                m_iDriveSpeed = o;
            }

            // Holding Enter (slot 4) brakes by 4 · ms a frame, down to 0.
            if (m_sbaKey[4] > 0)
            {
                m_iDriveSpeed -= ms * 4;

                if (m_iDriveSpeed > 0)
                {
                    p = m_iDriveSpeed;
                }
                else
                {
                    p = 0;
                }
                m_iDriveSpeed = p;
            }
        }
        else
        {
            if ((m_sbaKey[18] & 1) == 1)
            {
                // Rotation compares the value from before the step, so it reaches 360 before it
                // wraps to 0. Going down from 0 wraps to 359, so the range used is 0..360.
                m = m_swa[3];
                m_swa[3] = (short)(m_swa[3] + 1);
                if (m >= 360)
                {
                    m_swa[3] = 0;
                }
                repaint();
            }

            if ((m_sbaKey[19] & 1) == 1)
            {
                n = m_swa[3];
                m_swa[3] = (short)(m_swa[3] - 1);
                if (n == 0)
                {
                    m_swa[3] = (short)(m_swa[3] + 360);
                }
                repaint();
            }

            // V (slot 16) or an unshifted middle click switches 3D.
            if (m_sbaKey[16] == 1)
            {
                change3D();
            }

            if (m_iMouseM > 0 && Module1.GetKeyState(16) >= 0)
            {
                m_iMouseM = 0;

                change3D();
            }
        }
    }


    /// <summary>
    /// Moves the highlight and the scroll of the train list window. Returns 1 to confirm, -1 to
    /// cancel, or 0. m_iTrainS is the first train shown and m_iTrainC the highlighted row within
    /// the window, so the highlighted train is m_iTrainS + m_iTrainC. putTrainList refills the rows
    /// whenever m_iTrainS changes.
    /// </summary>
    public int checkTrainListKey()
    {
        int a;
        int b;
        int g;
        int l;

        int result;

        // b is the train count. a is the rows per page, the window height's low 12 bits divided by
        // 13, the same count putTrainList uses; a height of 520 gives 40 rows.
        b = Train.m_max;
        a = (TUWnd2.m_iaVW[m_iWndTrainList]) & 0xFFF;
        a /= 13;

        // Up first swaps the colour of the highlighted row back, then moves. On the top row it
        // stays put and scrolls up one train if any trains lie above.
        if ((m_sbaKey[0] & 1) == 1)
        {
            TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
            l = m_iTrainC;
            m_iTrainC--;
            if (l == 0)
            {
                m_iTrainC = 0;
                if (m_iTrainS > 0)
                {
                    m_iTrainS--;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
            repaint();
        }
        // Down stops on the last row that has text. It then scrolls down one train while trains
        // remain below the window.
        if ((m_sbaKey[1] & 1) == 1)
        {
            TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
            m_iTrainC++;
            if (TUWnd.getText(m_iWndTrainList, m_iTrainC) == -1)
            {
                m_iTrainC--;
                if (m_iTrainS + m_iTrainC < b - 1)
                {
                    m_iTrainS++;
                    putTrainList();
                }
            }
            TUWnd.swapTextColor(m_iWndTrainList, m_iTrainC);
            repaint();
        }

        int n, o, p, u;
        // Left pages up by a rows, not past 0.
        if ((m_sbaKey[2] & 1) == 1)
        {
            if (0 > m_iTrainS - a)
            {
                n = 0;
            }
            else
            {
                n = m_iTrainS - a;
            }
            m_iTrainS = n;
            putTrainList();
            repaint();
        }

        if ((m_sbaKey[3] & 1) == 1)
        {
            // Page down stops at b - a, so a full page stays visible, and at 0 when there are
            // fewer trains than rows.
            if (b - a < m_iTrainS + a)
            {
                u = System.Math.Max(b - a, 0);
            }
            else
            {
                u = m_iTrainS + a;
            }

            m_iTrainS = u;
            putTrainList();
            repaint();
        }

        if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
        {
            result = 1;
        }
        else if (m_sbaKey[5] == 1 || m_iMouseR == 1)
        {
            result = -1;
        }
        else
        {
            // Hovering between the window's left and right edges highlights the row under the
            // pointer. The row comes from the layout paintWnd draws: a sixth of a font from the
            // top, then rows 13/12 of a font high.
            if (m_bMouseMove != 0)
            {
                int r;
                p = TUWnd.m_iaY[m_iWndTrainList];
                o = TUWnd.m_iaX[m_iWndTrainList];
                r = TUWnd.m_iaV[m_iWndTrainList];
                if (o < m_iMouseX && m_iMouseX < o + r)
                {
                    g = (m_iMouseY - p - getFontSize() / 6) / (getFontSize() * 13 / 12);
                    if (TUWnd.getText(m_iWndTrainList, g) != -1)
                    {
                        TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
                        m_iTrainC = g;
                        TUW_Text.swapColor(TUWnd.getText(m_iWndTrainList, m_iTrainC));
                        repaint();
                    }
                }
            }

            // Each wheel notch scrolls one train, stopping at 0 at one end and at b - a at the
            // other, so a full page stays in view.
            while (m_iMouseWheel > 0)
            {
                m_iMouseWheel--;
                if (m_iTrainS > 0)
                {
                    m_iTrainS--;
                    putTrainList();
                }
                repaint();
            }

            while (m_iMouseWheel < 0)
            {
                m_iMouseWheel++;
                if (m_iTrainS < b - a)
                {
                    m_iTrainS++;
                    putTrainList();
                }
                repaint();
            }

            result = 0;
        }
        return result;
    }
}
