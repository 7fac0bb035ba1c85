using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.Utility;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls.StatusBar;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl.Command;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.ClassifiedDefinedWindows;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.Opx;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.WGen;
using Welbetor.IA.iPCS.Platform.Infra.Common;
using Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel;
using ScrollEventArgs = Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel.ScrollEventArgs;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Window
{
    /// <summary>
    /// Acts as a controller between RO View and Common View Controller.
    /// Since all the common implementation is done in common view controller, RO View Controller
    /// implements the unique implementations specific to RO View only.
    /// </summary>
    public class ROViewController : ROBaseController
    {
        /// <summary>
        /// Passed by reference as the lParam of WM_COPYDATA. Field order follows the Win32
        /// structure: type code, byte count, then data pointer.
        /// </summary>
        private struct COPYDATASTRUCT
        {
            public int dwData;
            public int cbData;
            public IntPtr lpData;
        }

        /// <summary>
        /// Window class used by FindWindow to locate the window manager that receives erase
        /// requests.
        /// </summary>
        private static string WindowManagerClassName = "HIS WndMngr Class";
        [DllImport("user32.dll", EntryPoint = "FindWindow", SetLastError = true)]
        private static extern IntPtr FindWindow(
            string lpClassName,
            string lpWindowName);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint Msg, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint Msg, IntPtr wParam, ref COPYDATASTRUCT lParam);
        [DllImport("user32.dll")]
        private static extern IntPtr GetAncestor(IntPtr hWnd, uint flags);
        private const string HardCopyButtonItemName = "HardCopy";

        private string windowName = string.Empty;
        private const string toolButtonInfoRegLocation = @"Panel\Overview\ButtonSetting";
        /// <summary>
        /// {0:D2} zero-pads the group number, for example 5 becomes "05". {1} takes the column item
        /// format name.
        /// </summary>
        private string columnWidthRegLocation = @"Panel\Overview\{0:D2}\{1}";
        private string columnItemFormatL = "ColumnL";
        private string columnItemFormatM = "ColumnM";
        private const string sessionPropertyName = "Session";
        private const string isVisiblePropertyName = "IsVisible";
        public ROView roViewComponent = null;
        private object previousSession = null;
        private const int defaultDisplayToolButton = 1;
        private ServerStatus serverStatusHandler = null;
        private IntPtr parentHwnd = IntPtr.Zero;
        private const uint GA_PARENT = 1;
        private const uint GA_ROOT = 2;
        private const uint GA_ROOTOWNER = 3;
        private const uint WM_COPYDATA = 0x004A;
        /// <summary>
        /// Request code placed in dwData so the window manager can tell which request the
        /// WM_COPYDATA message carries.
        /// </summary>
        private readonly int OPM_REQ_ERASEWINDOW = 102;

        private bool isViewLoaded = false;
        /// <summary>
        /// Initializes a new instance of the Controller class.
        /// </summary>
        /// <param name="component">
        /// The instance of Recipe Overview component.
        /// </param>
        /// <param name="windowName">
        /// The window name of Recipe Overview window.
        /// </param>
        /// <param name="recipeGroup">
        /// The recipe group number.
        /// </param>
        /// <param name="trainName">
        /// The train name.
        /// </param>
        /// <param name="isPreload">
        /// Whether the window is preloaded.
        /// </param>
        public ROViewController(ROView component, string windowName, string recipeGroup, string trainName, bool isPreload)
            : base(recipeGroup, trainName, String.Empty, isPreload)
        {
            if (component == null)
            {
                throw new ArgumentNullException("component");
            }
            roViewComponent = component;
            // Dual screen mode tells the base controller to use the smaller window layout.
            if(roViewComponent != null && roViewComponent.WindowSizeMode == WindowSizeMode.DualScreen)
            {
                isWindowSizeSM = true;
            }
            if (string.IsNullOrEmpty(windowName))
            {
                throw new ArgumentException(string.Format(Properties.Resources.
                                                          ArgumentException_ParameterCannotBeNullOrEmpty, windowName));
            }
            //Store the window name
            this.windowName = windowName;

            object content = roViewComponent.FindName("roContentControl");
            if (content != null && content is ContainerControlBase)
            {
                containerControlBase = content as ContainerControlBase;
            }

            // Entries must be added before PrepareButtonNameVsCommandIDDictionary so the base
            // includes them. Dictionary Add throws on a duplicate key, so each name may be added
            // only once.
            buttonNameCommandTable.Add(HardCopyButtonItemName, CommandProfileList.HARD_COPY.Id);
            //ADD a new button
            buttonNameCommandTable.Add(@"Separator", String.Empty);

            base.PrepareButtonNameVsCommandIDDictionary();

            // The Loaded handler detaches itself after its first call. SizeChanged stays hooked
            // until Dispose.
            roViewComponent.Loaded += new RoutedEventHandler(ROViewComponent_Loaded);
            roViewComponent.SizeChanged += new SizeChangedEventHandler(ROViewComponent_SizeChanged);
        }

        private void ROViewComponent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size changes before the first Loaded are ignored, because Loaded already passes the
            // initial height. Width-only changes are ignored too, since only height matters to the
            // grid.
            if (isViewLoaded && e.HeightChanged)
            {
                ROView roView = sender as ROView;
                if (roView != null)
                {
                    WindowSizeChanged(roView.ActualHeight);
                }
            }
        }

        private void ROViewComponent_Loaded(object sender, RoutedEventArgs e)
        {
            ROView roView = sender as ROView;
            if (roGridViewModel != null && roView != null)
            {
                roGridViewModel.SetPossibleWindowHeight(roView.ActualHeight);
            }

            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            roViewComponent.Loaded -= new RoutedEventHandler(ROViewComponent_Loaded);

            // Set last, so SizeChanged events only resize the grid after its initial height has
            // been given.
            isViewLoaded = true;
        }

        /// <summary>
        /// Returns a value indicating whether the controller implementation supports Operator
        /// Keydown/up actions.
        /// </summary>
        protected override bool SupportKeyActions
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating the type of Instrument, such as Engineering in context of Readonly operation.
        /// </summary>
        protected override ViewType ROViewType
        {
            get { return roViewComponent.View.Type; }
        }

        /// <summary>
        /// Creates an instance of IStatusBarController object specific to the view controller.
        /// </summary>
        /// <returns>
        /// An IStatusBarController object.
        /// </returns>
        protected override IStatusBarController CreateStatusBarController()
        {
            StatusBar statusBarComponent = null;
            IStatusBarController statusBarController = null;
            object statusbar = roViewComponent.FindName("roStatusBar");
            if (statusbar != null && statusbar is StatusBar)
            {
                statusBarComponent = statusbar as StatusBar;
                statusBarController = new StatusBarController(statusBarComponent);
            }
            else
            {
                throw new InvalidOperationException(string.Format(Properties.Resources.
                                                                   InvalidOperationException_UnableToFindObject,
                                                                   "StatusBar"));
            }

            // Created at most once. If the common block is not yet downloaded, only a message is
            // shown and no handler exists, so a later call can still create it.
            if (serverStatusHandler == null)
            {
                if (dataHandlingController.CommonBlockDownloaded)
                {
                    serverStatusHandler = new ServerStatus(dataHandlingController,
                                                    statusBarController, roGridViewModel);
                }
                else
                {
                    statusBarController.DisplayMessage(ROMessageType.ViewInfo, Properties.Resources.CommonBlockNotDownLoaded_StatusMsg,
                                                       false, false);
                }
            }
            return statusBarController;
        }

        /// <summary>
        /// Returns the registry location of the tool button information.
        /// </summary>
        protected override string GetToolBarButtonInfoRegistryLocation()
        {
            return toolButtonInfoRegLocation;
        }

        protected override void GetColumnWidthItemFormat(out string columnItemFormat)
        {
            try
            {
                // Checked before any use of roViewComponent. The exception is logged and then
                // rethrown to the base controller.
                if (roViewComponent == null)
                {
                    throw new InvalidOperationException(string.Format(Properties.Resources.
                                                                   InvalidOperationException_ObjectAccessNull,
                                                                   "roViewComponent"));
                }
            }
            catch (InvalidOperationException iEx)
            {
                Logger.SetExceptionLog(LogType.FILE_AND_SERVER, DisplayMessage.MSGID_COMMONLOGGERID,
                                       GetType().Name + MethodInfo.GetCurrentMethod().Name, iEx);
                //throw to controller.
                throw;
            }
            // For example, DualScreen gives "ColumnM" and FullScreen gives "ColumnL".
            if (roViewComponent.WindowSizeMode == WindowSizeMode.DualScreen)
            {
                columnItemFormat = columnItemFormatM;
            }
            else
            {
                columnItemFormat = columnItemFormatL;
            }
        }

        /// <summary>
        /// Business logic specific to RO Operator Seq window. 
        /// Method intended to return the Default Display index corresponding
        /// to the tool button, specific to control mode of RO Operator Sequence
        /// </summary>
        /// <returns>
        /// An Default Display index corresponding to the tool button.
        /// </returns>
        protected override int GetDefaultDisplayForToolButton()
        {
            return defaultDisplayToolButton;
        }

        #region Public Methods

        /// <summary>
        /// To Initialize the RO View Controller
        /// </summary>
        public new void Initialize()
        {
            try
            {
                // UpdateTitlebarMessage and the session capture run only when base initialization
                // succeeds.
                base.Initialize();
                //Update title bar comment.
                UpdateTitlebarMessage();
                //Store the current session
                previousSession = roViewComponent.View.Session;
            }
            catch (OperationFailedException operationFailedException)
            {
                // In preload no operator dialog is shown, but the erase request below is still
                // sent.
                if (!IsPreload)
                {
                    IntPtr hWnd = NativeMethods.GetForegroundWindow();
                    BkhOpx.OpxCallMissOpe(hWnd, operationFailedException.MessageNo, operationFailedException.AdditionalString1,
                                operationFailedException.AdditionalString2, operationFailedException.AdditionalString3,
                                operationFailedException.AdditionalString4, operationFailedException.AdditionalString5);
                }

                int viewId = roViewComponent.View.ID;

                // Asks the window manager to erase this view after a failed initialization, so no
                // empty window stays on screen.
                SendEraseWindowByViewID(viewId);
            }

            // Runs after both success and failure, whenever a grid model exists. The click mode is
            // refreshed before it is read.
            if(roGridViewModel != null)
            {
                BkhOpx.OpxRefreshClickMode();
                roGridViewModel.IsSingleClickMode = Operation.BKHSingleClickCk(0);
                roGridViewModel.ViewID = roViewComponent.View.ID;
            }
            
        }

        /// <summary>
        /// Event handler for OperatorKeyboardScroll events
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// An OperatorKeyboardScroll event data.
        /// </param>
        public void OnViewScroll(object sender, ScrollEventArgs e)
        {
            switch (e.ScrollDirection)
            {
                case ScrollDirections.UP:
                    {
                        OnOperatorKeyboardScrollUp();
                        break;
                    }
                case ScrollDirections.DOWN:
                    {
                        OnOperatorKeyboardScrollDown();
                        break;
                    }
                case ScrollDirections.RIGHT:
                    {
                        OnOperatorKeyboardScrollRight();
                        break;
                    }
                case ScrollDirections.LEFT:
                    {
                        OnOperatorKeyboardScrollLeft();
                        break;
                    }
            }
        }

        /// <summary>
        /// This method is invoked whenever the iFix BaseModel generates ProperytyChanged event.
        /// The method intern performs the Business logic and call the respective methods according
        /// to the Property that has been changed.
        /// </summary>
        /// <param name="sender">
        /// Reference to the object that has raised the event
        /// </param>
        /// <param name="e">
        /// An event arguments holding the event information
        /// </param>
        public void OnViewPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A null or empty name is ignored. Only "IsVisible" changes lead to action.
            if (e != null && !string.IsNullOrEmpty(e.PropertyName))
            {
                string propertyName = e.PropertyName;

                switch (propertyName)
                {
                    case isVisiblePropertyName:
                        {
                            //Handled to intimite visibity change between EM, Main and P-Gen.
                            Logger.SetLog(LogType.DEBUG_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                                          GetType().Name + MethodInfo.GetCurrentMethod().Name, propertyName);
                            {
                                if (roViewComponent != null && roViewComponent.View != null)
                                {
                                    OnVisibilityChanged(roViewComponent.View.IsVisible);
                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        #endregion Public Methods

        #region Execution control methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposing">
        /// when true, releases all resources held by the object.
        /// when false, only those resources which shall be reclaimed by garbage-collector are held by the object.
        /// </param>
        protected override void Dispose(bool isDisposing)
        {
            if (!isDisposed)
            {
                // Handlers are removed with new delegate instances; equality by target and method
                // makes this remove the originals.
                if (isDisposing)
                {

                    //Unregister the events that were registered in constructor.
                    roViewComponent.Loaded -= new RoutedEventHandler(ROViewComponent_Loaded);
                    roViewComponent.SizeChanged -= new SizeChangedEventHandler(ROViewComponent_SizeChanged);

                    //Unregister session.
                    previousSession = null;
                    //Dereference the ROView component.
                    roViewComponent = null;

                    if(serverStatusHandler != null)
                    {
                        serverStatusHandler.Dispose();
                        serverStatusHandler = null;
                    }
                }
                // Always called once per instance, because isDisposed guards both this class and
                // the base.
                base.Dispose(isDisposing);
            }
        }

        #endregion//Execution control methods

        /// <summary>
        /// Used to update title bar message.
        /// </summary>
        protected override void UpdateTitlebarMessage()
        {
            string titlebarMessage2 = string.Empty;
            if (dataHandlingController != null)
            {
                // The leading space separates the comment from the preceding title text.
                titlebarMessage2 = " " + dataHandlingController.RecipeGroupComment;
            }
            else
            {
                titlebarMessage2 = " Recipe Group " + recipeGroupNo;
            }
       
            roViewComponent.View.TitleComment2 = titlebarMessage2;
            // roGroupNo is empty in preload mode, so the title shows only the window name, for
            // example "RL ". Otherwise it reads like "RL 01.M01".
            if (trainName != string.Empty)
            {
                roViewComponent.View.TitleBody = roViewComponent.roWindowName + " " + roViewComponent.roGroupNo + "."
                                                + trainName;
            }
            else
            {
                roViewComponent.View.TitleBody = roViewComponent.roWindowName + " " + roViewComponent.roGroupNo;
            }
        }

        /// <summary>
        /// To send the "Erase Ruwindow By ViewID Request" to the view specific by the specified ID
        /// </summary>
        /// <param name="viewID"></param>
        protected void SendEraseWindowByViewID(int viewID)
        {
            IntPtr hWnd = FindWindow(WindowManagerClassName, null);

            // Without a window manager the erase request is skipped. The Win32 error code is
            // logged.
            if (hWnd == IntPtr.Zero)
            {
                //If there is no window manager, do nothing here.
                Logger.SetLog(LogType.FILE_AND_SERVER,
                               DisplayMessage.MSGID_COMMONLOGGERID,
                               GetType().Name + MethodInfo.GetCurrentMethod().Name,
                               String.Format("FindWindow failed. Marshal.GetLastWin32Error:{0}",
                                             Marshal.GetLastWin32Error()));
                return;
            }

            //Get handle to framework main window
            parentHwnd = GetAncestor(WindowMessageHandler.WindowHandle, GA_ROOT);

            COPYDATASTRUCT copyData = new COPYDATASTRUCT();
            copyData.dwData = OPM_REQ_ERASEWINDOW;
            // Marshal.SizeOf of an int is 4, so the buffer holds exactly the view ID.
            copyData.cbData = Marshal.SizeOf(viewID);
            copyData.lpData = Marshal.AllocHGlobal(copyData.cbData);

            Marshal.WriteInt32(copyData.lpData, viewID);

            // SendMessage blocks until the receiver handles the message, so the buffer can be
            // freed right afterwards.
            SendMessage(hWnd, WM_COPYDATA, parentHwnd, ref copyData);

            Marshal.FreeHGlobal(copyData.lpData);
        }

        protected override string GetColumnWidthRegEntryFormat()
        {
            return columnWidthRegLocation;
        }

        private void WindowSizeChanged(double newHeight)
        {
            // The new height must be set before WindowSizeChanged, so the grid recalculates with
            // the current value.
            roGridViewModel.SetPossibleWindowHeight(newHeight);
            roGridViewModel.WindowSizeChanged();
        }
    }
}
