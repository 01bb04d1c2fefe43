/*
 * Checks that a canvas built by Program.createCanvas opens in its title state and that
 * command-line file names reach it.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void TitleConfirmStartsTheScenarioThroughTheFrame()
    {
        MainCanvas c = Program.createCanvas(new string[0]);
        Assert.Equal(1, TUWnd2.m_iaOn[c.m_iWndTitleHajime]);
        c.pointerPressed(System.Windows.Forms.MouseButtons.Left, 50, 50);
        // The press is acted on only when run is called, which hides the title window and starts
        // the scenario.
        c.run(30);
        Assert.Equal(13, c.m_iState);
        Assert.Equal(0, TUWnd2.m_iaOn[c.m_iWndTitleHajime]);
        Assert.Equal(256, Map.m_my);
        Assert.Equal(256, c.m_swa[1]);
        Assert.Equal(128, c.m_swa[4]);
    }

    [Fact]
    public void StartFilesReachTheCanvas()
    {
        MainCanvas c = Program.createCanvas(new[] { "a.csv", "b.dxf", "c.xml" });
        // The file names are passed in csv, dxf, xml order, and each one lands in the field for
        // its type.
        Assert.Equal("a.csv", c.m_sCSV.ToString());
        Assert.Equal("b.dxf", c.m_sDXF.ToString());
        Assert.Equal("c.xml", c.m_sXML.ToString());
    }
}
