/*
 * Checks MainCanvas rail and cursor logic on the three-rail network built by network(): arrow
 * stepping, branch direction, platform cost, rail lookup between two points, rail lists and bit
 * stepping. Each test builds its own canvas. Rail.m_iaSZ, Bunki.m_z, TUWnd2.m_ia2Pos and
 * MainCanvas.m_sbaKey are static, so what a test writes to them outlasts it.
 */
using Xunit;

public class RailTests
{
    /// <summary>A straight line A-J-B and a branch J-C: rail 0 A to J, 1 J to B, 2 J to C.</summary>
    private static MainCanvas network()
    {
        MainCanvas c = Play.start();
        // Each group of four numbers is one rail's two end points, which the tests read as y then
        // x: A is 150,150, J is 150,350, B is 150,750 and C is 350,650.
        Play.rails(150, 150, 150, 350, 150, 350, 150, 750, 150, 350, 350, 650);
        Rail.m_iaSZ[0] = 20;
        c.m_sdwa[12] = 0;
        // The tests pair slots 13 and 14 with m_iFY and m_iFX as the second point, and both start
        // on J.
        c.m_sdwa[13] = 150;
        c.m_sdwa[14] = 350;
        return c;
    }

    [Fact]
    public void ArrowStepsThroughEveryDirectionAndWraps()
    {
        MainCanvas c = network();
        // Starting from (0,-1), key 0 turns the arrow to (0,1). Each wheel step then moves it one
        // direction and clears m_iMouseWheel, and a step of -1 moves it back.
        c.m_iArrowY = 0;
        c.m_iArrowX = -1;
        MainCanvas.m_sbaKey[0] = 1;
        Assert.Equal(0, c.checkArrowKey());
        Assert.Equal(new[] { 0, 1 }, new[] { c.m_iArrowY, c.m_iArrowX });
        MainCanvas.m_sbaKey[0] = 0;
        c.m_iMouseWheel = 1;
        c.checkArrowKey();
        Assert.Equal(new[] { 1, 1 }, new[] { c.m_iArrowY, c.m_iArrowX });
        Assert.Equal(0, c.m_iMouseWheel);
        c.m_iMouseWheel = -1;
        c.checkArrowKey();
        Assert.Equal(new[] { 0, -1 }, new[] { c.m_iArrowY, c.m_iArrowX });
        // With m_iArrowR at 2, one wheel step from (1,1) wraps to (-1,-1), and the next step
        // returns to (1,1).
        c.m_iArrowR = 2;
        c.m_iArrowY = 1;
        c.m_iArrowX = 1;
        c.m_iMouseWheel = 1;
        c.checkArrowKey();
        Assert.Equal(new[] { -1, -1 }, new[] { c.m_iArrowY, c.m_iArrowX });
        c.m_iMouseWheel = 1;
        c.checkArrowKey();
        Assert.Equal(new[] { 1, 1 }, new[] { c.m_iArrowY, c.m_iArrowX });
        MainCanvas.m_sbaKey[5] = 1;
        Assert.Equal(-1, c.checkArrowKey());
        // Key 5 alone returns -1, but with key 4 also set the result is 1, so key 4 takes
        // precedence.
        MainCanvas.m_sbaKey[4] = 1;
        Assert.Equal(1, c.checkArrowKey());
    }

    [Fact]
    public void ArrowPointsAlongTheChosenBranch()
    {
        MainCanvas c = network();
        Bunki.m_z = new short[] { 0 };
        // Position 0 points toward B, with the same y and a rising x, which gives (0,1). Position
        // 1 points toward C, with both rising, which gives (1,1).
        TUWnd2.m_ia2Pos[c.m_iWndPointDia] = 0;
        c.setArrowPoint();
        Assert.Equal(new[] { 0, 1, -1 }, new[] { c.m_iArrowY, c.m_iArrowX, c.m_iArrowR });
        TUWnd2.m_ia2Pos[c.m_iWndPointDia] = 1;
        c.setArrowPoint();
        Assert.Equal(new[] { 1, 1 }, new[] { c.m_iArrowY, c.m_iArrowX });
    }

    [Fact]
    public void PlatformCostsOnARailThroughBothPoints()
    {
        MainCanvas c = network();
        // Going from 150,200 on rail 0 to 150,250 gives a cost on rail 0. A zero-length span, a
        // second point off the rail, or a from-point off every rail gives -1.
        c.m_iFY = 150;
        c.m_iFX = 200;
        c.m_sdwa[14] = 250;
        c.renewCostRForm();
        Assert.Equal(new long[] { 1000, 0, 10 }, new long[] { c.m_sqwCost, c.m_iCmdPrm, c.m_iNZ });
        c.m_sdwa[14] = 200;
        c.renewCostRForm();
        Assert.Equal(-1, c.m_sqwCost);
        c.m_iFX = 500;
        c.m_sdwa[13] = 250;
        c.m_sdwa[14] = 500;
        c.renewCostRForm();
        Assert.Equal(-1, c.m_sqwCost);
        c.m_sdwa[13] = 600;
        c.renewCostRForm();
        Assert.Equal(-1, c.m_sqwCost);
        c.m_iFY = 600;
        c.m_sdwa[13] = 150;
        c.renewCostRForm();
        Assert.Equal(-1, c.m_sqwCost);
    }

    [Fact]
    public void RailsFromTheFromPointToTheCursor()
    {
        MainCanvas c = network();
        // A to J finds rail 0 and B to J finds rail 1. Moving either point off the network leaves
        // the list empty.
        c.m_iFY = 150;
        c.m_iFX = 150;
        Assert.Equal(new[] { 0 }, c.getAllRail_FR());
        c.m_iFX = 750;
        Assert.Equal(new[] { 1 }, c.getAllRail_FR());
        c.m_sdwa[13] = 600;
        Assert.Empty(c.getAllRail_FR());
        c.m_iFY = 600;
        c.m_sdwa[13] = 150;
        Assert.Empty(c.getAllRail_FR());
    }

    [Fact]
    public void RailListsHoldEachRailAndCrossingOnce()
    {
        MainCanvas c = network();
        c.m_swa[4] = 1;
        c.m_swa[5] = 3;
        Assert.Equal(new[] { 0, 2, 1, 1, 2, 1 }, c.getRailListM(0));
        c.m_iFY = 1;
        c.m_iFX = 1;
        c.m_swa[5] = 7;
        Assert.Equal(new[] { 0, 1, 0, 0, 0, 2, 1, 1, 2, 1, 1, 0, 2, 0, 1, 2 }, c.getRailListM(0, 1));
        c.m_iFX = 8;
        c.m_swa[5] = 9;
        Assert.Empty(c.getRailListM(0, 1));
    }

    [Fact]
    public void NextVectorWrapsToTheNextSetBit()
    {
        MainCanvas c = Play.start();
        // 0x21 has bits 0 and 5 set, so from 0 the next set bit is 5, and from 5 it wraps to 0.
        Assert.Equal(5, c.nextVector(0x21, 0));
        Assert.Equal(0, c.nextVector(0x21, 5));
    }
}
