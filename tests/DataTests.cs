/*
 * Checks the batch data controller and the server status watcher against a temporary data file
 * that PGenData reads through OVERVIEW_DATA_FILE. xUnit builds a new instance for each test, so
 * each test gets its own file, which the constructor fills and Dispose deletes. PGenData rereads
 * the file at every call, so a test rewrites it with WriteData and then calls Refresh to make the
 * controller see the change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.Utility;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls.StatusBar;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common;
using Xunit;

public class DataTests : IDisposable
{
    /// <summary>
    /// Records the type and text of each status message in order and drops the bold and time flags,
    /// so tests can count messages and inspect a given one.
    /// </summary>
    private class RecordingStatusBar : IStatusBarController
    {
        public List<Tuple<ROMessageType, string>> Messages = new List<Tuple<ROMessageType, string>>();

        public void DisplayMessage(ROMessageType messageType, string message, bool isBold, bool showTime)
        {
            Messages.Add(Tuple.Create(messageType, message));
        }
    }

    private readonly string dataFile = Path.GetTempFileName();

    public DataTests()
    {
        // Set before any data is written or read, since PGenData looks this variable up at each
        // call.
        Environment.SetEnvironmentVariable("OVERVIEW_DATA_FILE", dataFile);
        WriteData("Polymer line A", true, true);
    }

    public void Dispose()
    {
        File.Delete(dataFile);
    }

    private void WriteData(string comment, bool commonBlock, bool serverAlive)
    {
        // Group 03 comes before group 01, so the group numbers come back as 3 then 1. A ROW line
        // splits into at most four fields, so "ROW 03 M01 B1|Heat up|Run" gives train M01 and
        // cells B1, Heat up and Run.
        File.WriteAllLines(dataFile, new[]
        {
            "# test data", "COMMONBLOCK " + (commonBlock ? 1 : 0), "SERVER " + (serverAlive ? 1 : 0),
            "GROUP 03 " + comment, "GROUP 01 Other",
            "ROW 03 M01 B1|Heat up|Run", "ROW 03 M02 B2|End", "ROW 01 M01 B3|Wait"
        });
    }

    [Fact]
    public void DefinedGroupGivesItsRowsAndOnlyTheNamedTrains()
    {
        Assert.Equal(new byte[] { 3, 1 }, BatchDataHelper.GetAllRecipeGroupNumber());
        // An empty train name keeps every row of the group, and both "03" and "3" name group 3.
        DataHandlingController all = new DataHandlingController("03", string.Empty);
        Assert.Equal(3, all.RecipeGroupNo);
        Assert.Equal("Polymer line A", all.RecipeGroupComment);
        Assert.Equal(new[] { "M01", "B1", "Heat up", "Run" }, all.Rows[0]);
        Assert.Equal(2, all.Rows.Count);
        DataHandlingController train = new DataHandlingController("3", "M02");
        Assert.Equal("B2", Assert.Single(train.Rows)[1]);
    }

    /// <summary>
    /// A defined-looking number with no GROUP line and text that is no number both fail.
    /// </summary>
    [Theory]
    [InlineData("07")]
    [InlineData("XY")]
    public void UndefinedGroupFailsTheOperation(string group)
    {
        OperationFailedException failure =
            Assert.Throws<OperationFailedException>(() => new DataHandlingController(group, string.Empty));
        Assert.Equal(DataHandlingController.RecipeGroupUndefinedMessageNo, failure.MessageNo);
        Assert.Equal(group, failure.AdditionalString1);
    }

    [Fact]
    public void RefreshReadsTheCommentAndCommonBlockAfresh()
    {
        DataHandlingController controller = new DataHandlingController("03", string.Empty);
        Assert.True(controller.CommonBlockDownloaded);
        WriteData("Renamed", false, true);
        controller.Refresh();
        Assert.Equal("Renamed", controller.RecipeGroupComment);
        Assert.False(controller.CommonBlockDownloaded);
    }

    [Fact]
    public void ServerStatusFollowsTheServerUntilDisposed()
    {
        DataHandlingController controller = new DataHandlingController("03", string.Empty);
        RecordingStatusBar statusBar = new RecordingStatusBar();
        ROGridViewModel grid = new ROGridViewModel(false);
        ServerStatus serverStatus = new ServerStatus(controller, statusBar, grid);

        // With SERVER 0, two refreshes leave two messages, the second an error with text, and the
        // grid disabled.
        WriteData("Polymer line A", true, false);
        controller.Refresh();
        controller.Refresh();
        Assert.False(grid.IsEnabled);
        Assert.Equal(2, statusBar.Messages.Count);
        Assert.Equal(ROMessageType.Error, statusBar.Messages[1].Item1);
        Assert.False(string.IsNullOrEmpty(statusBar.Messages[1].Item2));

        // When the server is back, the grid is enabled again and the third message clears the bar
        // with an empty string.
        WriteData("Polymer line A", true, true);
        controller.Refresh();
        Assert.True(grid.IsEnabled);
        Assert.Equal(string.Empty, statusBar.Messages[2].Item2);

        // After Dispose, losing the server again changes neither the grid nor the message count.
        serverStatus.Dispose();
        WriteData("Polymer line A", true, false);
        controller.Refresh();
        Assert.True(grid.IsEnabled);
        Assert.Equal(3, statusBar.Messages.Count);
    }
}
