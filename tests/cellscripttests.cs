/*
 * Checks cellscript's gene model on a bare cell_mn. A helper builds a gene from an index and a
 * first value and applies it. Each fact then reads the stores, openstore, storeopen and energy.
 */
using Xunit;

/// <summary>
/// cellscript's model: genes run against a cell_mn through gene.apply and the book.
/// </summary>
public class cellscripttests
{
    static void apply(cellscript.cell_mn cell, int indx, float other)
    {
        cellscript.gene g = new cellscript.gene(false);
        g.indx = indx;
        g.others[0] = other;
        g.apply(cell);
    }

    [Fact]
    public void create_store_adds_a_store_unless_one_lies_within_5_percent()
    {
        cellscript.cell_mn cell = new cellscript.cell_mn();
        apply(cell, 0, 0.1f);
        Assert.Equal(0.1f, Assert.Single(cell.stores).storeid);
        // Creating the store costs 0.001; 0.104 lies within 5 percent of 0.1, so it adds nothing
        // yet still costs 0.003.
        Assert.Equal(-0.001, cell.energy, 1e-9);
        apply(cell, 0, 0.104f);
        Assert.Single(cell.stores);
        Assert.Equal(-0.004, cell.energy, 1e-9);
        apply(cell, 0, 0.5f);
        Assert.Equal(0.5f, cell.stores[1].storeid);
    }

    [Fact]
    public void select_store_opens_the_first_match_and_a_miss_costs_more()
    {
        cellscript.cell_mn cell = new cellscript.cell_mn();
        cell.stores.Add(new cellscript.store { storeid = 0.1f });
        cell.stores.Add(new cellscript.store { storeid = 0.5f });
        apply(cell, 7, 0.51f);
        Assert.Equal(0.5f, cell.openstore);
        Assert.Equal(1, cell.storeopen);
        // A hit costs 0.00001; the miss below costs 0.00201 and leaves storeopen at 1.
        Assert.Equal(-0.00001, cell.energy, 1e-9);
        apply(cell, 7, 0.9f);
        Assert.Equal(1, cell.storeopen);
        Assert.Equal(-0.00202, cell.energy, 1e-9);
    }
}
