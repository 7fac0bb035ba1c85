using System;
using System.Collections.Generic;
using System.Linq;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.Utility;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.PGen;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service
{
    /// <summary>
    /// Holds the batch data of one recipe group, optionally narrowed to one train, as last read
    /// from the batch data source by the constructor or Refresh.
    /// </summary>
    public class DataHandlingController
    {
        /// <summary>
        /// Operator message number for a recipe group that is not defined.
        /// </summary>
        public const int RecipeGroupUndefinedMessageNo = 2301;

        private readonly string trainName;

        /// <summary>
        /// Creates the controller for a recipe group given as a decimal number string.
        /// </summary>
        /// <exception cref="OperationFailedException">
        /// The group is not a number or not defined; the group string is the first additional string.
        /// </exception>
        public DataHandlingController(string recipeGroupNo, string trainName)
        {
            int groupNo;
            if (!int.TryParse(recipeGroupNo, out groupNo) ||
                !BatchDataHelper.GetAllRecipeGroupNumber().Any(number => number == groupNo))
            {
                throw new OperationFailedException(RecipeGroupUndefinedMessageNo, recipeGroupNo);
            }
            RecipeGroupNo = groupNo;
            this.trainName = trainName;
            Refresh();
        }

        /// <summary>
        /// Raised by Refresh when the batch server has gone down or come back.
        /// </summary>
        public event EventHandler ServerStatusChanged;

        public int RecipeGroupNo { get; private set; }
        public string RecipeGroupComment { get; private set; }
        public bool CommonBlockDownloaded { get; private set; }
        public bool IsServerAlive { get; private set; }

        /// <summary>
        /// The rows of the group, each its train name and then its cells; only the named train's
        /// rows when a train name was given.
        /// </summary>
        public IList<string[]> Rows { get; private set; }

        /// <summary>
        /// Reads the group's data afresh.
        /// </summary>
        public void Refresh()
        {
            bool wasServerAlive = IsServerAlive;
            RecipeGroupComment = PGenData.GetRecipeGroupComment(RecipeGroupNo) ?? string.Empty;
            CommonBlockDownloaded = PGenData.IsCommonBlockDownloaded();
            Rows = PGenData.GetRecipeGroupRows(RecipeGroupNo)
                           .Where(row => string.IsNullOrEmpty(trainName) || row[0] == trainName).ToList();
            IsServerAlive = PGenData.IsServerAlive();
            if (wasServerAlive != IsServerAlive && ServerStatusChanged != null)
            {
                ServerStatusChanged(this, EventArgs.Empty);
            }
        }
    }
}
