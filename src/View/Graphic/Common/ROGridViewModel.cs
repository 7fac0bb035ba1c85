using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common
{
    /// <summary>
    /// The rows of the overview grid, shown a page of rows and from a first column at a time.
    /// Each row is its train name and then its cells. PropertyChanged tells the grid to redraw.
    /// </summary>
    public class ROGridViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Height of the tool bar, the column header and the status bar, which hold no rows.
        /// </summary>
        public const double ReservedHeight = 80.0;

        private IList<string[]> rows = new List<string[]>();
        private bool isEnabled = true;

        /// <param name="isWindowSizeSM">true for the smaller rows of the dual screen layout.</param>
        public ROGridViewModel(bool isWindowSizeSM)
        {
            RowHeight = isWindowSizeSM ? 18.0 : 24.0;
            RowsPerPage = 1;
            SelectedRow = -1;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double RowHeight { get; private set; }
        public int RowsPerPage { get; private set; }
        public int FirstRow { get; private set; }
        public int FirstColumn { get; private set; }

        /// <summary>
        /// Index among all rows of the row the operator selected, -1 for none.
        /// </summary>
        public int SelectedRow { get; private set; }

        /// <summary>
        /// true: one click selects a row; false: a double click does.
        /// </summary>
        public bool IsSingleClickMode { get; set; }

        public int ViewID { get; set; }

        public int ColumnCount
        {
            get { return rows.Count == 0 ? 0 : rows.Max(row => row.Length); }
        }

        public IList<string[]> VisibleRows
        {
            get { return rows.Skip(FirstRow).Take(RowsPerPage).ToList(); }
        }

        /// <summary>
        /// false while the batch server is down; the grid is disabled then.
        /// </summary>
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public void SetRows(IList<string[]> rows)
        {
            this.rows = rows;
            Page(FirstRow, FirstColumn);
        }

        /// <summary>
        /// Sets how many rows fit in a window of the given height; WindowSizeChanged re-pages.
        /// </summary>
        public void SetPossibleWindowHeight(double height)
        {
            RowsPerPage = Math.Max(1, (int)((height - ReservedHeight) / RowHeight));
        }

        public void WindowSizeChanged()
        {
            Page(FirstRow, FirstColumn);
        }

        public void PreviousPage()
        {
            Page(FirstRow - RowsPerPage, FirstColumn);
        }

        public void NextPage()
        {
            Page(FirstRow + RowsPerPage, FirstColumn);
        }

        public void PreviousColumn()
        {
            Page(FirstRow, FirstColumn - 1);
        }

        public void NextColumn()
        {
            Page(FirstRow, FirstColumn + 1);
        }

        /// <summary>
        /// A click on a shown row: selects it when the click count fits the click mode.
        /// </summary>
        public void Click(int visibleRowIndex, int clickCount)
        {
            if (clickCount == (IsSingleClickMode ? 1 : 2))
            {
                SelectedRow = FirstRow + visibleRowIndex;
                OnPropertyChanged("SelectedRow");
            }
        }

        /// <summary>
        /// Moves to the given first row and column, clamped so the last page is full.
        /// </summary>
        private void Page(int firstRow, int firstColumn)
        {
            FirstRow = Math.Max(0, Math.Min(firstRow, rows.Count - RowsPerPage));
            FirstColumn = Math.Max(0, Math.Min(firstColumn, ColumnCount - 1));
            OnPropertyChanged("VisibleRows");
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
