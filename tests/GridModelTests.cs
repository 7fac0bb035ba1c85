/*
 * Checks the paging, column scrolling, resizing and click selection of the grid model, with no
 * data file or window involved. Most tests start from Model, which loads ten three-column rows and
 * sizes the window for four rows a page.
 */
using System.Collections.Generic;
using System.Linq;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common;
using Xunit;

public class GridModelTests
{
    // Ten rows of three columns, four rows a page.
    private static ROGridViewModel Model()
    {
        ROGridViewModel model = new ROGridViewModel(false);
        model.SetRows(Enumerable.Range(0, 10).Select(i => new[] { "M01", "B" + i, "Run" }).ToList());
        model.SetPossibleWindowHeight(ROGridViewModel.ReservedHeight + 4 * 24);
        model.WindowSizeChanged();
        return model;
    }

    [Fact]
    public void RowsThatFitDependOnTheLayout()
    {
        ROGridViewModel full = new ROGridViewModel(false), dual = new ROGridViewModel(true);
        full.SetPossibleWindowHeight(ROGridViewModel.ReservedHeight + 72);
        dual.SetPossibleWindowHeight(ROGridViewModel.ReservedHeight + 72);
        Assert.Equal(3, full.RowsPerPage);
        // The same extra height of 72 fits three rows in the full layout but four in the dual one,
        // and a height too small for any row still gives one.
        Assert.Equal(4, dual.RowsPerPage);
        full.SetPossibleWindowHeight(10);
        Assert.Equal(1, full.RowsPerPage);
    }

    [Fact]
    public void PageScrollIsClampedAtBothEnds()
    {
        ROGridViewModel model = Model();
        model.PreviousPage();
        Assert.Equal(0, model.FirstRow);
        model.NextPage();
        // One page down starts at row 4. A third page would start at 8 with only two rows left, so
        // it stops at 6, which is 10 less 4.
        Assert.Equal("B4", model.VisibleRows[0][1]);
        model.NextPage();
        model.NextPage();
        Assert.Equal(6, model.FirstRow);
        Assert.Equal(4, model.VisibleRows.Count);
    }

    [Fact]
    public void ColumnScrollIsClampedAtBothEnds()
    {
        ROGridViewModel model = Model();
        model.PreviousColumn();
        Assert.Equal(0, model.FirstColumn);
        model.NextColumn();
        model.NextColumn();
        model.NextColumn();
        // With three columns, the first visible column stops at index 2.
        Assert.Equal(2, model.FirstColumn);
    }

    [Fact]
    public void ResizingRePagesTheRows()
    {
        ROGridViewModel model = Model();
        model.NextPage();
        model.NextPage();
        List<string> changes = new List<string>();
        model.PropertyChanged += (sender, e) => changes.Add(e.PropertyName);
        model.SetPossibleWindowHeight(ROGridViewModel.ReservedHeight + 2 * 24);
        model.WindowSizeChanged();
        // Shrinking keeps first row 6. Growing to eight rows pulls the first row back to 2, so the
        // page stays full.
        Assert.Equal(new[] { "B6", "B7" }, model.VisibleRows.Select(row => row[1]));
        Assert.Contains("VisibleRows", changes);
        model.SetPossibleWindowHeight(ROGridViewModel.ReservedHeight + 8 * 24);
        model.WindowSizeChanged();
        Assert.Equal(2, model.FirstRow);
    }

    [Fact]
    public void ClickModeDecidesHowManyClicksSelect()
    {
        ROGridViewModel model = Model();
        model.NextPage();
        // The first argument is an index within the page and the second a click count, so index 1
        // on the page starting at 4 is row 5. Only single-click mode lets one click select.
        model.Click(1, 1);
        Assert.Equal(-1, model.SelectedRow);
        model.Click(1, 2);
        Assert.Equal(5, model.SelectedRow);
        model.IsSingleClickMode = true;
        model.Click(2, 2);
        model.Click(3, 1);
        Assert.Equal(7, model.SelectedRow);
    }
}
