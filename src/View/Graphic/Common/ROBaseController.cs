using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls.StatusBar;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl.Command;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Window.Properties;
using Welbetor.IA.iPCS.Platform.Infra.Common;
using Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common
{
    /// <summary>
    /// The common part of the overview windows: fills the container control with the tool bar
    /// and the grid of a recipe group, refreshes them periodically while visible and scrolls the
    /// grid on the operator's keys. Derived controllers give the window's own settings.
    /// </summary>
    public abstract class ROBaseController : IDisposable
    {
        /// <summary>
        /// Registry key, under HKEY_CURRENT_USER, that the tool button and column width keys are
        /// relative to.
        /// </summary>
        protected const string RegistryRoot = @"Software\Welbetor\BatchOverview";

        private static readonly TimeSpan RefreshInterval = TimeSpan.FromSeconds(2);

        protected string recipeGroupNo;
        protected string trainName;
        protected bool isWindowSizeSM = false;
        protected ContainerControlBase containerControlBase = null;
        /// <summary>
        /// Tool button name to command id; an empty command id makes a separator.
        /// </summary>
        protected Dictionary<string, string> buttonNameCommandTable = new Dictionary<string, string>();
        protected ROGridViewModel roGridViewModel = null;
        protected DataHandlingController dataHandlingController = null;
        protected bool isDisposed = false;

        private readonly List<string> toolButtonNames = new List<string>();
        private string columnWidthRegEntry = string.Empty;
        private DataGrid dataGrid = null;
        private DispatcherTimer refreshTimer = null;
        private bool isViewActive = false;

        /// <param name="recipeGroupNo">The recipe group number as given on the command line.</param>
        /// <param name="trainName">The train whose rows are shown; empty for all trains.</param>
        /// <param name="option">Not used by the overview, which passes an empty string.</param>
        /// <param name="isPreload">true when the window is preloaded and not yet shown.</param>
        protected ROBaseController(string recipeGroupNo, string trainName, string option, bool isPreload)
        {
            this.recipeGroupNo = recipeGroupNo;
            this.trainName = trainName;
            IsPreload = isPreload;
        }

        public bool IsPreload { get; private set; }

        protected abstract bool SupportKeyActions { get; }

        protected abstract ViewType ROViewType { get; }

        protected abstract IStatusBarController CreateStatusBarController();

        protected abstract string GetToolBarButtonInfoRegistryLocation();

        protected abstract int GetDefaultDisplayForToolButton();

        protected abstract string GetColumnWidthRegEntryFormat();

        protected abstract void GetColumnWidthItemFormat(out string columnItemFormat);

        protected abstract void UpdateTitlebarMessage();

        /// <summary>
        /// Makes the ordered list of tool buttons: the comma-separated names of the registry value
        /// named by GetDefaultDisplayForToolButton, else every entry of buttonNameCommandTable.
        /// </summary>
        protected void PrepareButtonNameVsCommandIDDictionary()
        {
            string buttonNames = null;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryRoot + "\\" +
                                                                     GetToolBarButtonInfoRegistryLocation()))
            {
                if (key != null)
                {
                    buttonNames = key.GetValue(GetDefaultDisplayForToolButton().ToString()) as string;
                }
            }
            toolButtonNames.Clear();
            toolButtonNames.AddRange(buttonNames == null ? buttonNameCommandTable.Keys :
                buttonNames.Split(',').Select(name => name.Trim()).Where(buttonNameCommandTable.ContainsKey));
        }

        /// <summary>
        /// Reads the recipe group's data and shows it; the periodic refresh starts unless preloaded.
        /// </summary>
        /// <exception cref="Batch.Common.Utility.OperationFailedException">The group is not defined.</exception>
        protected void Initialize()
        {
            Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                          GetType().Name + MethodInfo.GetCurrentMethod().Name, "ROViewType " + ROViewType);
            dataHandlingController = new DataHandlingController(recipeGroupNo, trainName);
            roGridViewModel = new ROGridViewModel(isWindowSizeSM);
            roGridViewModel.SetRows(dataHandlingController.Rows);
            roGridViewModel.PropertyChanged += RoGridViewModel_PropertyChanged;

            string columnItemFormat;
            GetColumnWidthItemFormat(out columnItemFormat);
            columnWidthRegEntry = string.Format(GetColumnWidthRegEntryFormat(), dataHandlingController.RecipeGroupNo,
                                                columnItemFormat);
            CreateStatusBarController();

            ToolBar toolBar = new ToolBar();
            foreach (string buttonName in toolButtonNames)
            {
                string commandId = buttonNameCommandTable[buttonName];
                if (string.IsNullOrEmpty(commandId))
                {
                    toolBar.Items.Add(new Separator());
                    continue;
                }
                Button button = new Button { Content = buttonName };
                button.Click += (sender, e) => ExecuteCommand(commandId);
                toolBar.Items.Add(button);
            }
            dataGrid = new DataGrid
            {
                AutoGenerateColumns = false,
                IsReadOnly = true,
                CanUserSortColumns = false,
                SelectionMode = DataGridSelectionMode.Single,
                RowHeight = roGridViewModel.RowHeight
            };
            dataGrid.PreviewMouseLeftButtonDown += DataGrid_PreviewMouseLeftButtonDown;
            DockPanel overview = new DockPanel();
            DockPanel.SetDock(toolBar, Dock.Top);
            overview.Children.Add(toolBar);
            overview.Children.Add(dataGrid);
            containerControlBase.Content = overview;
            ShowGrid();

            refreshTimer = new DispatcherTimer { Interval = RefreshInterval };
            refreshTimer.Tick += RefreshTimer_Tick;
            if (!IsPreload)
            {
                refreshTimer.Start();
            }
        }

        /// <summary>
        /// Tells whether the view is the active one; only then do the operator's keys scroll.
        /// </summary>
        public void ViewActive(bool isActive)
        {
            isViewActive = isActive;
        }

        protected void OnOperatorKeyboardScrollUp()
        {
            if (CanScroll)
            {
                roGridViewModel.PreviousPage();
            }
        }

        protected void OnOperatorKeyboardScrollDown()
        {
            if (CanScroll)
            {
                roGridViewModel.NextPage();
            }
        }

        /// <summary>
        /// Scrolls one column to the left, bringing the previous column back into view.
        /// </summary>
        protected void OnOperatorKeyboardScrollLeft()
        {
            if (CanScroll)
            {
                roGridViewModel.PreviousColumn();
            }
        }

        /// <summary>
        /// Scrolls one column to the right, bringing the next column into view.
        /// </summary>
        protected void OnOperatorKeyboardScrollRight()
        {
            if (CanScroll)
            {
                roGridViewModel.NextColumn();
            }
        }

        /// <summary>
        /// Stops the periodic refresh while hidden; when shown, refreshes at once and restarts it.
        /// </summary>
        protected void OnVisibilityChanged(bool isVisible)
        {
            if (refreshTimer != null)
            {
                refreshTimer.Stop();
                if (isVisible)
                {
                    RefreshOverview();
                    refreshTimer.Start();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                if (isDisposing)
                {
                    if (refreshTimer != null)
                    {
                        refreshTimer.Stop();
                        refreshTimer.Tick -= RefreshTimer_Tick;
                    }
                    if (roGridViewModel != null)
                    {
                        roGridViewModel.PropertyChanged -= RoGridViewModel_PropertyChanged;
                    }
                }
                isDisposed = true;
            }
        }

        private bool CanScroll
        {
            get { return SupportKeyActions && isViewActive && roGridViewModel != null; }
        }

        private void RefreshTimer_Tick(object sender, EventArgs e)
        {
            RefreshOverview();
        }

        private void RefreshOverview()
        {
            dataHandlingController.Refresh();
            roGridViewModel.SetRows(dataHandlingController.Rows);
            UpdateTitlebarMessage();
        }

        private void RoGridViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (dataGrid != null)
            {
                ShowGrid();
            }
        }

        /// <summary>
        /// Shows the grid model's page, first column, selection and enabled state. Columns are
        /// added as rows with more cells come; their widths are read from the registry.
        /// </summary>
        private void ShowGrid()
        {
            if (dataGrid.Columns.Count < roGridViewModel.ColumnCount)
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RegistryRoot + "\\" + columnWidthRegEntry))
                {
                    while (dataGrid.Columns.Count < roGridViewModel.ColumnCount)
                    {
                        int column = dataGrid.Columns.Count;
                        DataGridTextColumn gridColumn = new DataGridTextColumn
                        {
                            Header = column == 0 ? Resources.TrainName_ColumnHeader : column.ToString(),
                            Binding = new Binding("[" + column + "]")
                        };
                        object width = key == null ? null : key.GetValue(column.ToString());
                        if (width != null)
                        {
                            gridColumn.Width = Convert.ToDouble(width);
                        }
                        dataGrid.Columns.Add(gridColumn);
                    }
                }
            }
            for (int column = 0; column < dataGrid.Columns.Count; column++)
            {
                dataGrid.Columns[column].Visibility = column < roGridViewModel.FirstColumn ?
                                                      Visibility.Collapsed : Visibility.Visible;
            }
            dataGrid.ItemsSource = roGridViewModel.VisibleRows;
            dataGrid.IsEnabled = roGridViewModel.IsEnabled;
            int selectedIndex = roGridViewModel.SelectedRow - roGridViewModel.FirstRow;
            dataGrid.SelectedIndex = selectedIndex >= 0 && selectedIndex < dataGrid.Items.Count ? selectedIndex : -1;
        }

        private void DataGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DataGridRow row = ItemsControl.ContainerFromElement(dataGrid, e.OriginalSource as DependencyObject)
                              as DataGridRow;
            if (row != null)
            {
                roGridViewModel.Click(row.GetIndex(), e.ClickCount);
                e.Handled = true;
            }
        }

        private void ExecuteCommand(string commandId)
        {
            if (commandId == CommandProfileList.HARD_COPY.Id)
            {
                PrintDialog printDialog = new PrintDialog();
                if (printDialog.ShowDialog() == true)
                {
                    printDialog.PrintVisual(containerControlBase, dataHandlingController.RecipeGroupComment);
                }
            }
        }
    }
}
