/*
 * Checks window behaviour on MainCanvas: the train-list cursor, scrolling and paging, resize
 * limits, choice-window commands and the yes/no window. Highlighting is read back through
 * highlighted(). It walks a window's text rows until TUWnd.getText returns a negative value and
 * collects each row whose TUW_Text.m_iaF flag is set.
 */
using System.Drawing;
using Xunit;

public class WindowTests
{
    private static int[] highlighted(int w)
    {
        // Stays empty when the window has no rows, and arrayadd's result is assigned back to grow
        // it.
        int[] a = new int[0];
        for (int i = 0; TUWnd.getText(w, i) >= 0; i++)
        {
            if (TUW_Text.m_iaF[TUWnd.getText(w, i)] != 0)
            {
                a = TUJLib.arrayadd(a, i);
            }
        }
        return a;
    }

    /// <summary>A train list of 5 rows over 30 trains, opened on its first row.</summary>
    private static MainCanvas openList()
    {
        MainCanvas c = Play.start();
        Play.trains(new int[30], new int[30]);
        c.ClientSize = new Size(800, 24 + 13 * 5);
        c.m_bTrain = 1;
        c.createTrainList();
        c.putTrainList();
        TUWnd.swapTextColor(c.m_iWndTrainList, 0);
        return c;
    }

    [Fact]
    public void TrainListMovesScrollsAndPages()
    {
        MainCanvas c = openList();
        int w = c.m_iWndTrainList;
        // The first four presses move the highlight down to row 4, and the fifth scrolls instead.
        // So m_iTrainS becomes 1, and row 4 shows train index 5, printed as Train 6.
        for (int i = 0; i < 5; i++)
        {
            Play.press(c, 1);
        }
        Assert.Equal(new[] { 4 }, highlighted(w));
        Assert.Equal(1, c.m_iTrainS);
        Assert.Equal("Train 6  value 0", TUW_Text.m_sa[TUWnd.getText(w, 4)]);
        // Keys 3 and 2 page by five rows, from 1 to 6 and back. A wheel value of -2 scrolls two
        // rows once run processes it.
        Play.press(c, 3);
        Assert.Equal(6, c.m_iTrainS);
        Play.press(c, 2);
        Assert.Equal(1, c.m_iTrainS);
        c.wheelMoved(-2);
        c.run(30);
        Assert.Equal(3, c.m_iTrainS);
        // The position is built from the 13-pixel row pitch so that it lands inside row 2.
        c.pointerMoved(c.getFontSize() + 2 + 13 * 2 + 5, 100);
        c.run(30);
        Assert.Equal(new[] { 2 }, highlighted(w));
        // From row 2, two presses reach row 0 and the third scrolls, taking m_iTrainS from 3 to 2.
        for (int i = 0; i < 3; i++)
        {
            Play.press(c, 0);
        }
        Assert.Equal(new[] { 0 }, highlighted(w));
        Assert.Equal(2, c.m_iTrainS);
        // With only two trains, paging up and then down both leave m_iTrainS at 0.
        Play.trains(new int[2], new int[2]);
        Play.press(c, 2);
        Play.press(c, 3);
        Assert.Equal(0, c.m_iTrainS);
    }

    [Fact]
    public void TrainListHasNoRowPastTheLastTrain()
    {
        MainCanvas c = openList();
        // Starting at 28 of 30 trains leaves two rows: row 1 shows the last train and row 2 has no
        // text.
        c.m_iTrainS = 28;
        c.putTrainList();
        Assert.Equal(-1, TUWnd.getText(c.m_iWndTrainList, 2));
        Assert.Equal("Train 30  value 0", TUW_Text.m_sa[TUWnd.getText(c.m_iWndTrainList, 1)]);
    }

    [Fact]
    public void ResizeKeepsTheWindowsInside()
    {
        MainCanvas c = openList();
        c.ClientSize = new Size(300, 200);
        int w = c.m_iWndTrainList;
        Assert.True(TUWnd.m_iaX[w] + TUWnd.m_iaV[w] <= 300);
        Assert.True(TUWnd.m_iaY[w] + TUWnd2.m_iaVW[w] <= 200);
        Assert.Equal(new[] { 0 }, highlighted(w));
        // Moving the yes/no window past the edge and shrinking the client to 250 pulls the window
        // back inside, while the DiaM window is stretched to the full 250 width.
        TUWnd.m_iaX[c.m_iWndYesNo] = 290;
        c.ClientSize = new Size(250, 200);
        Assert.True(TUWnd.m_iaX[c.m_iWndYesNo] + TUWnd2.getSizeV(c.m_iWndYesNo) <= 250);
        Assert.Equal(250, TUWnd.m_iaV[c.m_iWndDiaM]);
    }

    [Fact]
    public void ChoiceEntriesOpenTheirCommands()
    {
        MainCanvas c = Play.start();
        Play.trains(new[] { 1200 }, new[] { 0 });
        c.createChoiceWnd(10, 10);
        int first = c.m_iWndChoice;
        c.createChoiceWnd(20, 20);
        Assert.Equal(0, TUWnd2.m_iaOn[first]);
        Assert.Equal(1, TUWnd2.m_iaOn[c.m_iWndChoice]);
        // Entries are read as pairs, with entry i at positions 2i and 2i+1. Entry 2, (3,6), sets
        // m_iIdx to 6, and entries 4, (5,8), and 5, (6,9), display their second value plus one.
        c.m_iaChoiceWnd = new[] { 1, 0, 2, 5, 3, 6, 4, 7, 5, 8, 6, 9 };
        c.execChoiceWnd(0);
        Assert.Equal(1, c.m_bTrainCmd);
        Assert.Equal("Price 1200", TUW_Text.m_sa[TUWnd.getText(c.m_iWndPrm, 1)]);
        Assert.Equal(2, c.m_sba[2] & 2);
        c.execChoiceWnd(1);
        Assert.Equal(1, c.m_bFormCmd);
        Assert.Equal(c.m_iWndFormState, c.m_iWndForm_p);
        c.execChoiceWnd(2);
        Assert.Equal(6, c.m_iIdx);
        Assert.Equal(1, TUWnd2.m_iaOn[c.m_iWndStationCmd]);
        c.execChoiceWnd(3);
        Assert.Equal(1, c.m_bBunkiCmd);
        c.execChoiceWnd(4);
        Assert.Equal("Traveler 9", TUW_Text.m_sa[TUWnd.getText(c.m_iWndPrm, 0)]);
        c.execChoiceWnd(5);
        Assert.Equal(1, c.m_bCarCmd);
        Assert.Equal("Car 10", TUW_Text.m_sa[TUWnd.getText(c.m_iWndPrm, 0)]);
    }

    [Fact]
    public void YesNoOpensOnItsFirstRow()
    {
        MainCanvas c = Play.start();
        c.startWndYesNo();
        Assert.Equal(1, c.m_bYesNo);
        Assert.Equal(new[] { 0 }, highlighted(c.m_iWndYesNo));
    }
}
