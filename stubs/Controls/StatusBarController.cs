// Stand-in for the common controls library's status bar controller: shows one message at a
// time in the WPF status bar it is given.
using System;
using System.Windows.Media;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls.StatusBar
{
    public enum ROMessageType
    {
        ViewInfo,
        Error
    }

    public interface IStatusBarController
    {
        void DisplayMessage(ROMessageType messageType, string message, bool isBold, bool showTime);
    }

    public class StatusBarController : IStatusBarController
    {
        private readonly System.Windows.Controls.Primitives.StatusBar statusBar;

        public StatusBarController(System.Windows.Controls.Primitives.StatusBar statusBar)
        {
            this.statusBar = statusBar;
        }

        /// <summary>
        /// Replaces the message shown before; errors are shown in red.
        /// </summary>
        public void DisplayMessage(ROMessageType messageType, string message, bool isBold, bool showTime)
        {
            statusBar.Items.Clear();
            statusBar.Items.Add(new System.Windows.Controls.Primitives.StatusBarItem
            {
                Content = showTime ? DateTime.Now.ToString("HH:mm:ss ") + message : message,
                Foreground = messageType == ROMessageType.Error ? Brushes.Red : Brushes.Black,
                FontWeight = isBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal
            });
        }
    }
}
