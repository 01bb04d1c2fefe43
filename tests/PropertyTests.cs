/*
 * Checks property trades through the canvas: the proceeds of a train sale and how they are split
 * across m_la slots, the expense totals, and the quotes shown in the cost window before building
 * or removing.
 */
using Xunit;

public class PropertyTests
{
    [Fact]
    public void SaleCreditsEightyTwentyAndKeepsTheOtherTrain()
    {
        MainCanvas c = Play.start();
        Play.trains(new[] { 1200, 1000 }, new[] { 0, 6 });
        c.m_la[1] = 12 * 10000;
        c.sellTrain(0);
        // getYM is 12 here. Train 0 (price 1200, bought at month 0) is worth 1200 - 1200 * 12 /
        // 120 = 1080, split 80/20 into 864 and 216, and m_la[3] drops by 1080.
        Assert.Equal(864, c.m_la[0]);
        Assert.Equal(216, c.m_la[12]);
        Assert.Equal(-1080, c.m_la[3]);
        Assert.Equal(1, Train.m_max);
        // The remaining train shifts to index 0 and is worth 1000 - 1000 * 6 / 120 = 950.
        Assert.Equal(950, Train.getValue(0, c.getYM()));
    }

    [Fact]
    public void ExpenseAddsToTheThreeTotals()
    {
        MainCanvas c = Play.start();
        c.appropriateExpense(5);
        c.appropriateExpense(-2);
        Assert.Equal(new[] { 3, 3, 3 }, new[] { c.m_sdwa[6], c.m_sdwa[7], c.m_sdwa[8] });
    }

    [Fact]
    public void BuildingOnLandNotOwnedCostsItsPriceMore()
    {
        MainCanvas c = Play.start();
        c.m_iIdx = 2;
        c.renewCostBuildProp();
        long unowned = c.m_sqwCost;
        Assert.Equal("Cost " + unowned, TUW_Text.m_sa[TUWnd.getText(c.m_iWndCost, 0)]);
        c.buildProp();
        Assert.Equal(-unowned, c.m_la[0]);
        Assert.Equal(1, Building.isOwner(128, 128));
        Assert.Equal(2, c.getMapTyp(128, 128));
        c.m_swa[4]++;
        c.renewCostBuildProp();
        c.m_swa[4]--;
        c.renewCostBuildProp();
        // Once the cell is owned, the quote is lower by exactly getPrice(128, 128).
        Assert.Equal(c.getPrice(128, 128), unowned - c.m_sqwCost);
    }

    [Fact]
    public void RemovingCostsATenthAndNotOwnedLandCannot()
    {
        MainCanvas c = Play.start();
        c.renewCostRemoveProp();
        Assert.Equal(-1, c.m_sqwCost);
        Assert.Equal("Cannot be done", TUW_Text.m_sa[TUWnd.getText(c.m_iWndCost, 0)]);
        c.constructBuilding(129, 128, 4, 0);
        c.m_swa[4] = 129;
        c.renewCostRemoveProp();
        // Unowned land was quoted -1. Once the cell is owned, the removal quote is a tenth of
        // getConstructionCost(4).
        Assert.Equal(c.getConstructionCost(4) / 10, c.m_sqwCost);
        c.removeProp();
        Assert.Equal(-c.m_sqwCost, c.m_la[0]);
        Assert.Equal(0, Building.isOwner(129, 128));
        Assert.Equal(3, c.getMapTyp(129, 128));
    }
}
