/*
 * Drives a started canvas with key presses, pointer and wheel events and run frames, then checks
 * the state slots that each input changes: cell and view positions, zoom, rotation, the game
 * clock, the drive handle, view modes and the rail type. Play.start gives an 800 x 600 canvas on
 * the 256 x 256 map, and Play.press wraps one key slot around a single 30 ms frame.
 */
using Xunit;

public class CursorTests
{
    [Fact]
    public void UpAtTheTopEdgeScrollsTheViewByOneCell()
    {
        MainCanvas c = Play.start();
        c.m_swa[4] = 130;
        Play.press(c, 0);
        Assert.Equal(131, c.m_swa[4]);
        Assert.Equal(12800, c.m_sdwa[15]);
        // At 143, the step to 144 also moves m_sdwa[15] by one cell, 100 units, from 12800 to
        // 12900, and m_sdwa[13] becomes 144 * 100 = 14400.
        c.m_swa[4] = 143;
        Play.press(c, 0);
        Assert.Equal(144, c.m_swa[4]);
        Assert.Equal(12900, c.m_sdwa[15]);
        Assert.Equal(14400, c.m_sdwa[13]);
    }

    [Fact]
    public void MouseMovePutsTheCursorOnTheCellUnderIt()
    {
        MainCanvas c = Play.start();
        // Two blocks up and three blocks right of the 300, 400 midpoint of the 800 x 600 area give
        // 129 and 131 after one frame.
        c.pointerMoved(300 - c.m_iBlockSize * 2, 400 + c.m_iBlockSize * 3);
        c.run(30);
        Assert.Equal(129, c.m_swa[4]);
        Assert.Equal(131, c.m_swa[5]);
    }

    [Fact]
    public void DragPansTheViewFiveTimesFasterWithShift()
    {
        MainCanvas c = Play.start();
        int b = c.m_iBlockSize;
        c.pointerPressed(System.Windows.Forms.MouseButtons.Left, 300, 400);
        c.run(30);
        c.pointerMoved(300 + b, 400 - b);
        c.run(30);
        Assert.Equal(12900, c.m_sdwa[15]);
        Assert.Equal(12900, c.m_sdwa[16]);
        // With virtual key 16 (Shift) held, the same one-block drag from 12800 counts five cells:
        // 12800 + 5 * 100 = 13300.
        Module1.m_swaKeyState[16] = -128;
        c.run(30);
        Assert.Equal(13300, c.m_sdwa[15]);
    }

    [Fact]
    public void WheelZoomsWithoutShiftAndChangesSpeedWithIt()
    {
        MainCanvas c = Play.start();
        int b = c.m_iBlockSize;
        c.wheelMoved(1);
        c.run(30);
        Assert.True(c.m_iBlockSize < b);
        c.wheelMoved(-1);
        c.run(30);
        Assert.Equal(b, c.m_iBlockSize);
        // With Shift held, the wheel leaves m_iBlockSize alone and sets m_sba[3] instead.
        Module1.m_swaKeyState[16] = -128;
        c.wheelMoved(-1);
        c.run(30);
        Assert.Equal(b, c.m_iBlockSize);
        Assert.Equal(2, c.m_sba[3]);
    }

    [Fact]
    public void KeyZoomStopsAt115()
    {
        MainCanvas c = Play.start();
        c.m_swa[2] = 113;
        Play.press(c, 15);
        Assert.True(c.m_swa[2] > 113);
        c.m_swa[2] = 115;
        Play.press(c, 15);
        Assert.Equal(115, c.m_swa[2]);
        Play.press(c, 14);
        Assert.True(c.m_swa[2] < 115);
    }

    [Fact]
    public void RotationWrapsBothWays()
    {
        MainCanvas c = Play.start();
        Play.press(c, 19);
        Assert.Equal(359, c.m_swa[3]);
        Play.press(c, 18);
        Play.press(c, 18);
        Assert.Equal(0, c.m_swa[3]);
    }

    [Fact]
    public void PauseStopsTheClockAndSpeedScalesIt()
    {
        MainCanvas c = Play.start();
        // Slot 11 toggles the pause. While paused, 1000 ms leaves m_la[1] unchanged; after
        // unpausing, slot 13 makes 1000 ms add 2000.
        Play.press(c, 11);
        long t = c.m_la[1];
        c.run(1000);
        Assert.Equal(t, c.m_la[1]);
        Play.press(c, 11);
        Play.press(c, 13);
        t = c.m_la[1];
        c.run(1000);
        Assert.Equal(t + 2000, c.m_la[1]);
    }

    [Fact]
    public void DriveHandleRecentresToZeroAndStaysWithinLock()
    {
        MainCanvas c = Play.start();
        c.m_bDrive = 1;
        // A handle of 50 falls to 20 and then to 0 over two 30 ms frames. Holding m_sbaKey[2] at 2
        // for 3000 ms stops the handle at 2000.
        c.m_iDriveHandle = 50;
        c.run(30);
        Assert.Equal(20, c.m_iDriveHandle);
        c.run(30);
        Assert.Equal(0, c.m_iDriveHandle);
        MainCanvas.m_sbaKey[2] = 2;
        c.run(3000);
        Assert.Equal(2000, c.m_iDriveHandle);
        MainCanvas.m_sbaKey[2] = 0;
    }

    [Fact]
    public void ViewsCycleAndAFollowViewResumesFromPlain3D()
    {
        MainCanvas c = Play.start();
        int[] seen = new int[5];
        for (int i = 0; i < 5; i++)
        {
            Play.press(c, 16);
            seen[i] = c.m_sba[5];
        }
        Assert.Equal(new[] { 1, 2, 3, 4, 0 }, seen);
        c.startTrainView();
        Play.press(c, 16);
        Assert.Equal(0, c.m_bTrainView);
        Assert.Equal(0, c.m_sba[5]);
        // Four presses reach mode 4. The next press resumes the train view, with m_sba[5] staying
        // at 4 instead of wrapping to 0.
        for (int i = 0; i < 4; i++)
        {
            Play.press(c, 16);
        }
        Play.press(c, 16);
        Assert.Equal(1, c.m_bTrainView);
        Assert.Equal(4, c.m_sba[5]);
    }

    [Fact]
    public void In3DTheCursorMovesAlongTheViewDirection()
    {
        MainCanvas c = Play.start();
        c.m_sba[5] = 4;
        c.m_swa[3] = 90;
        c.m_la[15] = c.m_la[16] = 12800000;
        Play.press(c, 0);
        Assert.Equal(12800000, c.m_la[15]);
        // At m_swa[3] 90, only m_la[16] moves, down by 30 * 30 * 50 = 45000.
        Assert.Equal(12800000 - 30 * 30 * 50, c.m_la[16]);
        Assert.Equal(127, c.m_swa[5]);
    }

    [Fact]
    public void RailCursorStepsInRailUnitsOnTheGround()
    {
        MainCanvas c = Play.start();
        c.m_bCursorR = 1;
        Map.m_iaZ[128 * 256 + 128] = 7;
        Play.press(c, 0);
        Assert.Equal(12850, c.m_sdwa[13]);
        Assert.Equal(7, c.m_sdwa[12]);
        Map.m_iaZ[255 * 256 + 128] = 9;
        // From 25550, the first press reaches 25600, the far edge, and the second press stays
        // there. The expected height 9 is that of row 255, the last row.
        c.m_sdwa[13] = 25550;
        Play.press(c, 0);
        Play.press(c, 0);
        Assert.Equal(25600, c.m_sdwa[13]);
        Assert.Equal(9, c.m_sdwa[12]);
    }

    [Fact]
    public void RailTypeStepsByKeysAndClicksAndWraps()
    {
        MainCanvas c = Play.start();
        c.m_bRailTyp = 1;
        c.m_iRailTyp = 19;
        Play.press(c, 7);
        Assert.Equal(11, c.m_iRailTyp);
        int w = c.m_iWndRailTyp;
        // Offset 4 lands on row 0; with a 12-pixel font, (4 - 12/6) / (12 * 13/12) = 2 / 13 = 0.
        c.pointerPressed(System.Windows.Forms.MouseButtons.Left, TUWnd.m_iaY[w] + 4, TUWnd.m_iaX[w] + 2);
        c.run(30);
        c.pointerReleased(System.Windows.Forms.MouseButtons.Left);
        Assert.Equal(19, c.m_iRailTyp);
        c.m_baPlugin[7] = 1;
        c.m_iRailTyp = 3;
        Play.press(c, 6);
        Assert.Equal(100, c.m_iRailTyp);
    }

    [Fact]
    public void GetRXShrinksWithTheCosineOfTheLatitude()
    {
        MainCanvas c = Play.start();
        Assert.Equal(1000, c.getRY(0.0009));
        Assert.Equal(1000, c.getRX(0.0009));
        // At latitude 60, cos 60° = 0.5 halves the x distance, and float rounding leaves it at 499
        // or 500.
        c.m_dLowerY = 60.0;
        Assert.InRange(c.getRX(0.0009), 499, 500);
    }
}
