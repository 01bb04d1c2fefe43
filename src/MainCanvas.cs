/*
 * Runs the game screen: it keeps the game state in small indexed arrays and flags, records raw
 * keyboard, mouse and wheel events as they arrive, and acts on them once per frame in run. run
 * advances the game clock and passes input to one handler chosen by the state: the title, the
 * train list, or one of the two cursor handlers. It then turns this frame's presses into held
 * keys. paint draws the map cells in view and the open text windows. It uses the same conversions
 * between real units, map cells and screen pixels as the input code. Helpers at the end set the
 * map size, funds and prices, and fill the list and parameter windows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class MainCanvas : Canvas
{
    /// <summary>
    /// m_swa holds the map rows and columns (0, 1), the zoom (2), the rotation in degrees (3), and
    /// the cursor cell Y and X (4, 5). It also holds the real units per cell (6) and the cursor
    /// step in real units (7).
    /// </summary>
    public short[] m_swa = new short[20];
    /// <summary>
    /// m_sdwa holds the counters appropriateExpense raises (6 to 8), the cursor's ground height and
    /// real Y, X (12 to 14), and the view centre in real units (15, 16).
    /// </summary>
    public int[] m_sdwa = new int[20];
    /// <summary>
    /// m_la holds the funds (0) and the game clock in speed-scaled milliseconds (1). It also holds
    /// a view position in thousandths of a real unit (15, 16) and its mirror (17, 18).
    /// </summary>
    public long[] m_la = new long[20];
    /// <summary>
    /// m_sba holds the game speed 1..4 (3), the bottom band size in its low two bits (4), the view
    /// mode (5), and the driving factor exponent (17).
    /// </summary>
    public sbyte[] m_sba = new sbyte[20];
    public byte[] m_baPlugin = new byte[20];
    public int[] m_iaChoiceWnd;
    public long m_sqwCost;
    public long m_lMCZ;
    public double m_dLowerY;
    public double m_dLowerX;
    public readonly J_String m_sCSV = new J_String();
    public readonly J_String m_sDXF = new J_String();
    public readonly J_String m_sXML = new J_String();
    public readonly J_Font m_fontM = new J_Font(12);
    public readonly GLWnd m_gl = new GLWnd();

    public int m_iState;
    public int m_iBlockSize;
    public int m_iMsgWait;
    public int m_iRailTyp;
    public int m_iIdx;
    public int m_iTrainIdx;
    public int m_iTrainS;
    public int m_iTrainC;
    public int m_iFY;
    public int m_iFX;
    public int m_iNY;
    public int m_iNX;
    public int m_iNZ;
    public int m_iCmdPrm;
    public int m_iArrowY;
    public int m_iArrowX;
    /// <summary>
    /// -1 means no rail is chosen, in which case checkArrowKey lists points around the cursor.
    /// </summary>
    public int m_iArrowR = -1;
    public int m_iVV;
    public int m_iVH;
    public int m_iDriveHandle;
    public int m_iDriveSpeed;
    public int m_iDriveMaxSpeed;
    public int m_iDiaPF;
    public int m_iDiaPS;
    public int m_iYesNoY;

    public int m_iMouseX;
    public int m_iMouseY;
    /// <summary>
    /// Left and right buttons are 0 when up, 1 in the frame they go down, and 2 while held; the
    /// middle button stays 1 until a handler uses it.
    /// </summary>
    public int m_iMouseL;
    public int m_iMouseR;
    public int m_iMouseM;
    /// <summary>
    /// Wheel notches not yet used, which the handlers take one at a time toward 0.
    /// </summary>
    public int m_iMouseWheel;
    public int m_iMouseLY;
    public int m_iMouseLX;
    /// <summary>
    /// The view centre when the left button went down; drag panning offsets it.
    /// </summary>
    public int m_iMouseLRCY;
    public int m_iMouseLRCX;

    public int m_bMouseMove;
    public int m_bCursorMap;
    public int m_bCursorR;
    public int m_bRailTyp;
    public int m_bTrain;
    public int m_bTrainView;
    public int m_bTravelerView;
    public int m_bCarView;
    public int m_bTrainLock;
    public int m_bTravelerLock;
    public int m_bCarLock;
    public int m_bDrive;
    public int m_bYesNo;
    public int m_bTrainCmd;
    public int m_bFormCmd;
    public int m_bStation;
    public int m_bBunkiCmd;
    public int m_bTravelerCmd;
    public int m_bCarCmd;
    public int m_bDiaC;
    public int m_bStop;
    /// <summary>Presses released before a frame saw them: bits by key slot, bit 20 the left button.</summary>
    public int m_iReleased;

    public int m_iWndTitleHajime;
    /// <summary>
    /// 0 until createTrainList makes the window.
    /// </summary>
    public int m_iWndTrainList;
    public int m_iWndChoice;
    public int m_iWndYesNo;
    public int m_iWndRailTyp;
    public int m_iWndStationCmd;
    public int m_iWndStationWait;
    public int m_iWndStation_p;
    public int m_iWndFormState;
    public int m_iWndForm_p;
    public int m_iWndPointDia;
    public int m_iWndDiaM;
    public int m_iWndDiaTime;
    public int m_iWndPrm;
    public int m_iWndCost;

    /// <summary>m_iState of the map, which startScenario sets; the title comes before it.</summary>
    private const int STATE_MAP = 13;

    public MainCanvas()
    {
        // Key codes of the slots: arrows, Enter, Escape, Z/X rail type, Space stop, F5/F6 speed,
        // Page Down/Up zoom, V view, Q/E rotation.
        m_iaKA = new int[] { 38, 40, 37, 39, 13, 27, 90, 88, 0, 0, 0, 32, 116, 117, 34, 33, 86, 0, 81, 69 };
        // Zoom 30 gives cells of 30 / 2 + 2 = 17 pixels once renewBlockSize(0) sets m_iBlockSize.
        m_swa[2] = 30;
        m_swa[6] = 100;
        m_swa[7] = 50;
        renewBlockSize(0);
        // Game speed 1 and driving exponent 1, so both powers of two start at 1.
        m_sba[3] = 1;
        m_sba[17] = 1;
        m_bCursorMap = 1;
        m_iRailTyp = 11;

        int f = getFontSize();
        m_iWndTitleHajime = TUWnd2.add(f * 4, f * 4, 8204, 8204, 1);
        TUWnd2.setTexts(m_iWndTitleHajime, new string[] { "Start" });
        TUWnd2.startCmd(m_iWndTitleHajime);
        m_iWndYesNo = TUWnd2.add(f * 4, f * 4, 8204, 8204, 1);
        TUWnd2.setTexts(m_iWndYesNo, new string[] { "Yes", "No" });
        m_iWndRailTyp = TUWnd2.add(f * 2, 0, 8204, 8204, 1);
        TUWnd2.setTexts(m_iWndRailTyp, new string[] { "<", ">" });
        m_iWndStationCmd = TUWnd2.add(f * 2, f * 2, 8204, 8204, 1);
        m_iWndStationWait = TUWnd2.add(f * 2, f * 2, 8204, 8204, 1);
        m_iWndFormState = TUWnd2.add(f * 2, f * 2, 8204, 8204, 1);
        m_iWndPointDia = TUWnd2.add(f * 2, f * 2, 8204, 8204, 1);
        m_iWndDiaM = TUWnd2.add(f, 0, 8204, 8204, 1);
        m_iWndDiaTime = TUWnd2.add(f, 0, 8204, 8204, 1);
        m_iWndPrm = TUWnd2.add(f * 2, f * 2, 8204, 8204, 1);
        m_iWndCost = TUWnd2.add(0, 0, 8204, 8204, 1);
    }

    /// <summary>
    /// A press only moves a released slot (0) to 1, so repeated press events for a key held at 2 do
    /// not count again. Every slot with that code is set.
    /// </summary>
    public override void keyPressed(int code)
    {
        for (int i = 0; i < 20; i++)
        {
            if (m_iaKA[i] == code && m_sbaKey[i] == 0)
            {
                m_sbaKey[i] = 1;
            }
        }
    }

    /// <summary>
    /// If a released key is still at 1, no frame has seen the press yet. The release is then only
    /// noted in m_iReleased, and run clears the slot after that frame. Otherwise the slot clears at
    /// once.
    /// </summary>
    public override void keyReleased(int code)
    {
        for (int i = 0; i < 20; i++)
        {
            if (m_iaKA[i] == code && m_sbaKey[i] == 1)
            {
                m_iReleased |= 1 << i;
            }
            else if (m_iaKA[i] == code)
            {
                m_sbaKey[i] = 0;
            }
        }
    }

    /// <summary>
    /// The pointer position is recorded first. A left press then saves where it started and the
    /// current view centre for drag panning.
    /// </summary>
    public override void pointerPressed(MouseButtons b, int y, int x)
    {
        pointerMoved(y, x);
        if (b == MouseButtons.Left)
        {
            m_iMouseL = 1;
            m_iMouseLY = y;
            m_iMouseLX = x;
            m_iMouseLRCY = m_sdwa[15];
            m_iMouseLRCX = m_sdwa[16];
        }
        else if (b == MouseButtons.Right)
        {
            m_iMouseR = 1;
        }
        else if (b == MouseButtons.Middle)
        {
            m_iMouseM = 1;
        }
    }

    /// <summary>
    /// A left release is deferred in the same way as keys; the middle button is reset by the
    /// handler that uses it, not here.
    /// </summary>
    public override void pointerReleased(MouseButtons b)
    {
        if (b == MouseButtons.Left && m_iMouseL == 1)
        {
            m_iReleased |= 1 << 20;
        }
        else if (b == MouseButtons.Left)
        {
            m_iMouseL = 0;
        }
        else if (b == MouseButtons.Right)
        {
            m_iMouseR = 0;
        }
    }

    public override void pointerMoved(int y, int x)
    {
        m_iMouseY = y;
        m_iMouseX = x;
        m_bMouseMove = 1;
    }

    /// <summary>
    /// Notches add up until the handlers take them.
    /// </summary>
    public override void wheelMoved(int notches)
    {
        m_iMouseWheel += notches;
    }

    public override void sizeChanged()
    {
        wm_size();
    }

    /// <summary>One frame: the game clock, the input of the current mode, then new input becomes old.</summary>
    public override void run(int ms)
    {
        // While not paused, the clock runs at 2^(speed - 1) times real time: 16 ms at speed 3 adds
        // 64.
        if (m_bStop == 0)
        {
            m_la[1] += ms * pow_2(m_sba[3] - 1);
        }
        // Before the map state, a confirm starts scenario 0. In the map, an open train list takes
        // the input ahead of the cursor handlers, and m_bCursorR picks the real-unit handler over
        // the cell one.
        if (m_iState != STATE_MAP)
        {
            if (m_sbaKey[4] == 1 || isMouseClickL() != 0)
            {
                startScenario(0);
            }
        }
        else if (m_bTrain != 0)
        {
            checkTrainListKey();
        }
        else if (m_bCursorR != 0)
        {
            checkCursorKeyR(ms);
        }
        else
        {
            checkCursorKeyM(ms);
        }
        // Only after the handlers does a press at 1 become held (2), or 0 if it was released
        // before this frame. This way each press reads as new in exactly one frame.
        for (int i = 0; i < 20; i++)
        {
            if (m_sbaKey[i] == 1)
            {
                m_sbaKey[i] = (sbyte)((m_iReleased >> i & 1) == 0 ? 2 : 0);
            }
        }
        if (m_iMouseL == 1)
        {
            m_iMouseL = (m_iReleased >> 20 & 1) == 0 ? 2 : 0;
        }
        m_iReleased = 0;
        m_bMouseMove = 0;
        // The right button goes to 2 with no deferred release.
        if (m_iMouseR == 1)
        {
            m_iMouseR = 2;
        }
    }

    /// <summary>The map cells in view coloured by type, the cursor cell, and the open text windows.</summary>
    public override void paint(Graphics g)
    {
        g.Clear(Color.Black);
        int b = m_iBlockSize;
        using (SolidBrush br = new SolidBrush(Color.Black))
        {
            // Rows and columns start at the first one on screen, not below 0, and stop at the map
            // edge or at the screen's top or right edge. Screen rows count from the bottom, so a
            // cell's top in drawing coordinates is the height minus its row position minus one
            // cell.
            if (m_iState == STATE_MAP)
            {
                for (int y = Math.Max(getMYfromSY(0), 0); y < Map.m_my && getCursorY(y) < getHeight(); y++)
                {
                    for (int x = Math.Max(getMXfromSX(0), 0); x < Map.m_mx && getCursorX(x) < getWidth(); x++)
                    {
                        int t = getMapTyp(y, x);
                        // Types 0 and 3 have fixed colours. Other types take the type times a
                        // constant, OR'd with 0x404040 so that no channel falls below 0x40.
                        br.Color = getColor(t == 0 ? 0x408040 : t == 3 ? 0xA08060 : t * 0x3F2A17 | 0x404040);
                        g.FillRectangle(br, getCursorX(x), getHeight() - getCursorY(y) - b, b, b);
                    }
                }
                // The cursor cell is outlined one pixel inside the cell size.
                g.DrawRectangle(Pens.Red, getCursorX(m_swa[5]), getHeight() - getCursorY(m_swa[4]) - b, b - 1, b - 1);
            }
            // Window 0 is skipped. The yes/no window is drawn while m_bYesNo is set, even if it is
            // not on.
            for (int w = 1; w < TUWnd.m_iaY.Length; w++)
            {
                if (TUWnd2.m_iaOn[w] != 0 || w == m_iWndYesNo && m_bYesNo != 0)
                {
                    paintWnd(g, br, w);
                }
            }
        }
    }

    /// <summary>
    /// Fills the window in its background colour, then draws each text row as a band 13/12 of the
    /// font high with its own colours. Rows start a sixth of the font from the top, and drawing
    /// stops at the first negative text index.
    /// </summary>
    private static void paintWnd(Graphics g, SolidBrush br, int w)
    {
        int f = TUWnd2.m_iaFont[w];
        int v = TUWnd2.getSizeV(w);
        br.Color = getColor(TUWnd2.m_iaF[w]);
        g.FillRectangle(br, TUWnd.m_iaX[w], TUWnd.m_iaY[w], v, TUWnd2.getSizeW(w));
        using (Font font = new Font(FontFamily.GenericSansSerif, f, GraphicsUnit.Pixel))
        {
            for (int i = 0; TUWnd.getText(w, i) >= 0; i++)
            {
                int t = TUWnd.getText(w, i);
                int y = TUWnd.m_iaY[w] + f / 6 + i * (f * 13 / 12);
                br.Color = getColor(TUW_Text.m_iaB[t]);
                g.FillRectangle(br, TUWnd.m_iaX[w], y, v, f * 13 / 12);
                br.Color = getColor(TUW_Text.m_iaF[t]);
                g.DrawString(TUW_Text.m_sa[t], font, br, TUWnd.m_iaX[w], y);
            }
        }
    }

    /// <summary>
    /// Drops any alpha byte in rgb and draws fully opaque.
    /// </summary>
    private static Color getColor(int rgb)
    {
        return Color.FromArgb(255, Color.FromArgb(rgb & 0xFFFFFF));
    }

    public int getFontSize()
    {
        return m_fontM.getHeight();
    }

    public int getSign(int v)
    {
        return Math.Sign(v);
    }

    public int abs(int v)
    {
        return Math.Abs(v);
    }

    /// <summary>
    /// pow_2(0) is 1 and pow_2(3) is 8.
    /// </summary>
    public int pow_2(int n)
    {
        return 1 << n;
    }

    /// <summary>Adds d to the zoom m_swa[2]; nonzero when the cell size in pixels changed.</summary>
    public int renewBlockSize(int d)
    {
        m_swa[2] = (short)(m_swa[2] + d);
        // Cells are zoom / 2 + 2 pixels. From 30, a step to 31 keeps 17 and returns 0, while 32
        // gives 18, which is why callers repeat single steps.
        int b = m_swa[2] / 2 + 2;
        if (b == m_iBlockSize)
        {
            return 0;
        }
        m_iBlockSize = b;
        return 1;
    }

    public float get3DVY()
    {
        return FastMath.cos(m_swa[3]);
    }

    public float get3DVX()
    {
        // The cosine of 90 minus the angle is the sine of the rotation m_swa[3].
        return FastMath.cos(90 - m_swa[3]);
    }

    // Screen Y here is counted up from the bottom edge, as map Y grows upward.
    public int getSYfromRY(int r)
    {
        // Converts real units to pixels about the view centre, placed mid-screen. With 17-pixel
        // cells, m_swa[6] of 100, centre 3200 and height 600, real 3300 lands at 100 · 17 / 100 +
        // 300 = 317.
        return (r - m_sdwa[15]) * m_iBlockSize / m_swa[6] + getHeight() / 2;
    }

    public int getSXfromRX(int r)
    {
        return (r - m_sdwa[16]) * m_iBlockSize / m_swa[6] + getWidth() / 2;
    }

    public int getRYfromSY(int s)
    {
        // The inverse conversion truncates, so a round trip can land one unit off.
        return (s - getHeight() / 2) * m_swa[6] / m_iBlockSize + m_sdwa[15];
    }

    public int getRXfromSX(int s)
    {
        return (s - getWidth() / 2) * m_swa[6] / m_iBlockSize + m_sdwa[16];
    }

    public int getCursorY(int y)
    {
        return getSYfromRY(y * m_swa[6]);
    }

    public int getCursorX(int x)
    {
        return getSXfromRX(x * m_swa[6]);
    }

    public int getMYfromSY(int s)
    {
        // Division truncates toward zero, so with m_swa[6] of 100, real values from -99 to -1
        // still give cell 0.
        return getRYfromSY(s) / m_swa[6];
    }

    public int getMXfromSX(int s)
    {
        return getRXfromSX(s) / m_swa[6];
    }

    public int isPlugin(int n)
    {
        return m_baPlugin[n];
    }

    public int isMouseClickL()
    {
        // Nonzero only in the frame the left button went down.
        return m_iMouseL == 1 ? 1 : 0;
    }

    public void changeStop()
    {
        m_bStop = m_bStop == 0 ? 1 : 0;
        repaint();
    }

    public void upSpeed()
    {
        if (m_sba[3] < 4)
        {
            m_sba[3]++;
        }
    }

    public void downSpeed()
    {
        if (m_sba[3] > 1)
        {
            m_sba[3]--;
        }
    }

    /// <summary>The game date in months: the clock m_la[1] runs a month in 10 s at speed 1.</summary>
    public int getYM()
    {
        return (int)(m_la[1] / 10000);
    }

    public void clearGroundID()
    {
        m_gl.m_iaGroundID = null;
    }

    public void setMapSize(int y, int x)
    {
        // The map arrays are allocated for y · x cells, and the cursor and view start at the
        // middle. A 64 by 48 map puts them at cell 32, 24, which is real 3200, 2400.
        Map.m_my = y;
        Map.m_mx = x;
        Map.m_iaZ = new int[y * x];
        Map.m_iaTyp = new int[y * x];
        Building.m_iaOwner = new int[y * x];
        m_swa[0] = (short)y;
        m_swa[1] = (short)x;
        m_swa[4] = (short)(y / 2);
        m_swa[5] = (short)(x / 2);
        m_sdwa[13] = m_sdwa[15] = m_swa[4] * m_swa[6];
        m_sdwa[14] = m_sdwa[16] = m_swa[5] * m_swa[6];
    }

    /// <summary>The player's funds are m_la[0].</summary>
    public void addFund(long v)
    {
        m_la[0] += v;
    }

    public long getConstructionCost(int typ)
    {
        // Type 2 costs 300000.
        return (typ + 1) * 100000L;
    }

    /// <summary>Every cell has the same land price.</summary>
    public long getPrice(int y, int x)
    {
        return 50000L;
    }

    public void constructBuilding(int y, int x, int typ, int d)
    {
        Building.m_iaOwner[y * Map.m_mx + x] = 1;
        setMapTyp(y, x, typ);
    }

    public int getMapTyp(int y, int x)
    {
        return Map.m_iaTyp[y * Map.m_mx + x];
    }

    public void setMapTyp(int y, int x, int typ)
    {
        Map.m_iaTyp[y * Map.m_mx + x] = typ;
    }

    public void setWndCost(long cost)
    {
        // A negative cost shows "Cannot be done".
        TUWnd2.setTexts(m_iWndCost, new string[] { cost < 0 ? "Cannot be done" : "Cost " + cost });
        TUWnd2.startCmd(m_iWndCost);
    }

    /// <summary>Makes the train list window, or fits it again, to the screen.</summary>
    public void createTrainList()
    {
        if (m_iWndTrainList == 0)
        {
            m_iWndTrainList = TUWnd2.add(0, 0, 0, 0, 0);
        }
        TUWnd.m_iaY[m_iWndTrainList] = getFontSize();
        TUWnd.m_iaX[m_iWndTrainList] = getFontSize();
        // Both sizes are capped at 0xFFF because the list code reads the height through a 12-bit
        // mask.
        TUWnd.m_iaV[m_iWndTrainList] = Math.Min(getWidth() - getFontSize() * 2, 0xFFF);
        TUWnd2.m_iaVW[m_iWndTrainList] = Math.Min(getHeight() - getFontSize() * 2, 0xFFF);
    }

    /// <summary>One row a train from m_iTrainS on, as many as the window holds.</summary>
    public void putTrainList()
    {
        List<string> rows = new List<string>();
        int a = (TUWnd2.m_iaVW[m_iWndTrainList] & 0xFFF) / 13;
        // Stops at the page size a or at the last train, whichever comes first.
        for (int n = m_iTrainS; n < m_iTrainS + a && n < Train.m_max; n++)
        {
            rows.Add("Train " + (n + 1) + "  value " + Train.getValue(n, getYM()));
        }
        TUWnd2.setTexts(m_iWndTrainList, rows.ToArray());
    }

    public void putTrainPrm()
    {
        putPrm("Train " + (m_iTrainIdx + 1), "Price " + Train.m_iaPrice[m_iTrainIdx],
            "Value " + Train.getValue(m_iTrainIdx, getYM()));
    }

    public void putTravelerPrm()
    {
        putPrm("Traveler " + (m_iIdx + 1));
    }

    public void putCarPrm()
    {
        putPrm("Car " + (m_iIdx + 1));
    }

    private void putPrm(params string[] rows)
    {
        TUWnd2.setTexts(m_iWndPrm, rows);
        TUWnd2.startCmd(m_iWndPrm);
    }

    /// <summary>The timetable of m_iIdx has no entries yet, so its cursor is on the first row.</summary>
    public void renewDiaPos()
    {
        TUWnd2.m_ia2Pos[m_iWndDiaM] = 0;
    }
}
