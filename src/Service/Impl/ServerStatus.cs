/*
 * Mirrors whether the batch server is alive onto the grid model and the status bar. The
 * constructor subscribes to the controller's ServerStatusChanged and shows the current state at
 * once; each later change, raised from the controller's Refresh, shows it again. While the server
 * is alive the grid is enabled and the status bar message is cleared. While it is down the grid is
 * disabled and an error message with its time is shown. Dispose unsubscribes and drops the
 * controller.
 */
using System;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls.StatusBar;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Window.Properties;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl
{
    /// <summary>
    /// Shows the batch server's state in the status bar and on the grid, which is disabled while
    /// the server is down, and follows its changes until disposed.
    /// </summary>
    public class ServerStatus : IDisposable
    {
        /// <summary>
        /// Not readonly so that Dispose can set it to null; null means disposed.
        /// </summary>
        private DataHandlingController dataHandlingController;
        private readonly IStatusBarController statusBarController;
        private readonly ROGridViewModel roGridViewModel;

        public ServerStatus(DataHandlingController dataHandlingController,
                            IStatusBarController statusBarController, ROGridViewModel roGridViewModel)
        {
            this.dataHandlingController = dataHandlingController;
            this.statusBarController = statusBarController;
            this.roGridViewModel = roGridViewModel;
            dataHandlingController.ServerStatusChanged += DataHandlingController_ServerStatusChanged;
            // Needed because the event fires only when the state changes, not at subscription.
            ShowServerStatus();
        }

        private void DataHandlingController_ServerStatusChanged(object sender, EventArgs e)
        {
            ShowServerStatus();
        }

        private void ShowServerStatus()
        {
            bool isServerAlive = dataHandlingController.IsServerAlive;
            roGridViewModel.IsEnabled = isServerAlive;
            if (isServerAlive)
            {
                statusBarController.DisplayMessage(ROMessageType.ViewInfo, string.Empty, false, false);
            }
            else
            {
                statusBarController.DisplayMessage(ROMessageType.Error, Resources.ServerDown_StatusMsg, false, true);
            }
        }

        public void Dispose()
        {
            // A second Dispose finds null here and does nothing.
            if (dataHandlingController != null)
            {
                dataHandlingController.ServerStatusChanged -= DataHandlingController_ServerStatusChanged;
                dataHandlingController = null;
            }
        }
    }
}
