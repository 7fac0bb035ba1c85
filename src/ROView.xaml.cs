using System;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.Common.View.Controls;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.Service.Impl;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Graphic.Common;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.WGen;
using Welbetor.IA.iPCS.Platform.Infra.Common;
using Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Window
{
    /// <summary>
    /// The main user control that forms the Readonly operation window of Recipe Overview.
    /// Initiate method will initiate the ROViewController.
    /// </summary>
    public partial class ROView : IView, IDisposable
    {
        public string roWindowName = string.Empty;
        public string roGroupNo = string.Empty;
        public string roTrainName = string.Empty;
        #region private variables declarations
        private double viewWidth = 0.0;
        private double viewHeight = 0.0;

        private ViewInterfaceModel view = null;
        private ROViewController roViewController = null;
        private bool isActive = false;
        /// <summary>
        /// Named system-wide mutex, so preloading instances in separate processes fetch recipe
        /// group numbers one at a time. Being static, each process holds a single handle to it.
        /// </summary>
        private static Mutex preloadMutex = new Mutex(false, "PRELOAD_MUTEX");
        private WindowSizeMode windowSizeMode = WindowSizeMode.FullScreen;
        /// <summary>
        /// Indicates whether the ROView instance is disposed.
        /// </summary>
        private bool isDisposed = false;

        #endregion private variables declarations

        /// <summary>
        /// In milliseconds. After 5000 ms without the mutex, preload gives up with an empty group
        /// list instead of blocking startup.
        /// </summary>
        private const int PreloadMutexWaitTimeout = 5000;

        /// <summary>
        /// Constructor of RO View
        /// </summary>
        public ROView()
        {
            // Subscribed before InitializeComponent so exceptions raised while the XAML loads are
            // also caught. It is removed only in Dispose(true).
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            this.InitializeComponent();
        }

        /// <summary>
        /// Event to handle frame work unhandled exceptions.
        /// </summary>
        /// <param name="sender">the object that raised the event.</param>
        /// <param name="e">contains information about the event.</param>
        private void Current_DispatcherUnhandledException(object sender,
                                                          DispatcherUnhandledExceptionEventArgs e)
        {
            // Logs to both file and server before the exception is swallowed below.
            Logger.SetExceptionLog(LogType.FILE_AND_SERVER, DisplayMessage.MSGID_COMMONLOGGERID,
                                   GetType().Name + MethodInfo.GetCurrentMethod().Name, e.Exception);
            //To avoid shutting down operator function, unhandled exceptions are marked as handled.
            e.Handled = true;
        }

        /// <summary>
        /// Indicates whether the in which window mode view is displayed.
        /// </summary>
        public WindowSizeMode WindowSizeMode
        {
            get { return this.windowSizeMode; }
        }

        /// <summary>
        /// Parses the input command arguments and split the command line arguments into Window Name
        /// and RecipeGroupNumber.
        /// </summary>
        /// <param name="windowName">Window Name of Recipe Overview window. Can be RL/RR/LN/IV</param>
        /// <param name="recipeGroupNo">Recipe Group no option would be a 2 digit decimal</param>
        ///<param name="trainName">Train Name(e.g M02)</param>
        /// <param name="isPreload">Whether to use preload funcitonality</param>
        private void ParseCommandParameters(out string windowName, out string recipeGroupNo,
                                            out string trainName, out bool isPreload)
        {
            windowName = string.Empty;
            recipeGroupNo = string.Empty;
            trainName = string.Empty;
            isPreload = false;
            //windowName and recipeGroupNo is seperated by space, get the 0th index as
            //windowName and 1st index as recipe group number
            string[] arguments = view.Argument.Split(" ".ToCharArray());

            // At least two space-separated tokens are needed. With a single token every output
            // keeps its empty default. Consecutive spaces produce empty tokens, so "RL  01" yields
            // an empty second token.
            if (arguments != null && arguments.GetLength(0) > 1)
            {
                // Split always returns a zero-based array, so this is the first token and "+ 1" is
                // the second. Only the window name is trimmed.
                windowName = arguments[arguments.GetLowerBound(0)].Trim();
                roWindowName = windowName;
                //PRELOAD Command check
                if (arguments[arguments.GetLowerBound(0) + 1].Trim().Equals("{<PL>}"))
                {
                    // Returns early, so recipeGroupNo, trainName and roGroupNo stay empty.
                    // Initiate picks the group number itself in preload mode.
                    isPreload = true;
                    return;
                }
                else
                {
                    //Check whether RecipeNo is in the format "RestrictedViewGroup.TrainName"
                    //e.g RG01.M01
                    int index = arguments[arguments.GetLowerBound(0) + 1].IndexOf(".");
                    //if RecipeNo has no index as "." then only update recipeGroupNo
                    if (index < 0)
                    {
                        // No trim here, so trailing whitespace in the argument stays part of the
                        // group number.
                        recipeGroupNo = arguments[arguments.GetLowerBound(0) + 1];
                        roGroupNo = recipeGroupNo;
                    }
                    //else update both recipeGroupNo and trainName
                    else
                    {
                        // Splits at the first "." only. "RG01.M01.X" gives group "RG01" and train
                        // "M01.X".
                        recipeGroupNo = arguments[arguments.GetLowerBound(0) + 1].
                                            Substring(0, index);
                        trainName = arguments[arguments.GetLowerBound(0) + 1].
                                            Substring(index + 1);
                        roGroupNo = recipeGroupNo;
                        roTrainName = trainName;

                    }
                }
            }
        }

        /// <summary>
        /// To notify Scroll event to RO Operator
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">scroll event args</param>
        private void View_Scroll(object sender, ScrollEventArgs e)
        {
            if ((roViewController != null) && isActive)
            {
                roViewController.OnViewScroll(sender, e);
            }
        }

        /// <summary>
        /// To notify Close event to RO Operator
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">event args</param>
        private void View_Closing(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// To notify the Changed property to RO Operator
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">changed properties</param>
        private void View_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (roViewController != null)
            {
                roViewController.OnViewPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// Handles the Activated event of the view.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">blank argument</param>
        private void view_Activated(object sender, EventArgs e)
        {
            isActive = true;
            if (roViewController != null)
            {
                roViewController.ViewActive(isActive);
            }
        }
        /// <summary>
        /// Handles the Deactivated event of the view.
        /// </summary>
        /// <param name="sender">sender object</param>
        /// <param name="e">blank argument</param>
        private void view_Deactivated(object sender, EventArgs e)
        {
            isActive = false;
            if (roViewController != null)
            {
                roViewController.ViewActive(isActive);
            }
        }

        private void LoadReferencingAssembly(string assemblyFile)
        {
            try
            {
                //Factory Talk requires manual dll loading
                AssemblyName assemName = AssemblyName.GetAssemblyName(assemblyFile);

                Assembly.Load(assemName);
            }
            catch (Exception ex)
            {
                Logger.SetExceptionLog(LogType.FILE_AND_SERVER, DisplayMessage.MSGID_COMMONLOGGERID,
                                       GetType().Name + MethodInfo.GetCurrentMethod().Name, ex);
            }
        }

        #region IView Interface Implementation

        /// <summary>
        /// event that occurs when any of its controls has called the 
        /// SystemFunctionCall method and control has not handled the request.
        /// </summary>
        public event EventHandler<SystemFunctionCallEventArgs> DefaultSystemFunctionCall;

        /// <summary>
        /// To initialize the view, Initialize the Recipe Overview window view while
        /// Operator Function invokes Initialize.
        /// </summary>
        /// <param name="view">viewInterfaceModel to be shown</param>
        public void Initiate(ViewInterfaceModel view)
        {
            Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                                       "<Batch:ProductOverview>", "<Initialize> --->");
            this.view = view;
            // When the view is not lone, DualScreen overrides the parent mode. This later selects
            // the "ColumnM" width format and sets isWindowSizeSM in the controller.
            windowSizeMode = view.ParentWindowSizeMode;
            if (!view.IsLone)
            {
                windowSizeMode = WindowSizeMode.DualScreen;
            }
            string windowName = string.Empty;
            string recipeGroupNo = string.Empty;
            string trainName = string.Empty;
            bool isPreload = false;
            //Parse command parameters window name and recipe group no
            ParseCommandParameters(out windowName, out recipeGroupNo, out trainName, out isPreload);

            // Tracked so the finally block releases the mutex only when WaitOne acquired it.
            // Releasing a mutex this thread does not own throws.
            var isMutexLocked = false;

            try
            {
                // Preload runs before any event is hooked, so a suspended preload leaves the view
                // without handlers and without a controller.
                if (isPreload)
                {
                    //P-Gen dll is a separated assemblies in local folder
                    //Factory Talk requires manual dll loading
                    LoadReferencingAssembly("Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.PGen.dll");
                    Byte[] recipeGroupNumbers;
                    try
                    {
                        // Any other exception here falls back to an empty group list. That
                        // suspends the preload.
                        try
                        {
                            isMutexLocked = preloadMutex.WaitOne(PreloadMutexWaitTimeout);
                        }
                        catch (AbandonedMutexException)
                        {
                            // The wait still acquired the mutex, so finally must release it.
                            isMutexLocked = true;
                        }
                        if (isMutexLocked)
                            recipeGroupNumbers = BatchDataHelper.GetAllRecipeGroupNumber();
                        else
                        {
                            Logger.SetLog(LogType.FILE_ONLY,
                                DisplayMessage.MSGID_COMMONLOGGERID,
                                "<Batch:ProductOverview>", "<PRELOAD> Mutex wait timeout");
                            recipeGroupNumbers = new Byte[0];
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.SetExceptionLog(LogType.FILE_AND_SERVER,
                            DisplayMessage.MSGID_COMMONLOGGERID,
                            "<Batch:ProductOverview>,<PRELOAD> error", ex);
                        recipeGroupNumbers = new Byte[0];
                    }
                    if (recipeGroupNumbers.Length > 0)
                    {
                        // Only the first group number is used, in plain decimal text: byte 3
                        // becomes "3", not "03".
                        recipeGroupNo = recipeGroupNumbers[0].ToString();
                        Logger.SetLog(LogType.FILE_ONLY,
                            DisplayMessage.MSGID_COMMONLOGGERID,
                            "<Batch:ProductOverview>", "<PRELOAD> RG" + recipeGroupNo);
                    }
                    else
                    {
                        Logger.SetLog(LogType.FILE_ONLY,
                            DisplayMessage.MSGID_COMMONLOGGERID,
                            "<Batch:ProductOverview>", "<PRELOAD> suspended");
                        // The finally block still runs on this return, so a held mutex is
                        // released.
                        return;
                    }
                }
                //Set the height, width of view
                viewHeight = this.Height;
                viewWidth = this.Width;

                // The framework bars are hidden because the control provides its own status bar
                // row in XAML.
                this.view.StatusBar.IsVisible = false;
                this.view.ToolBar.IsVisible = false;
                this.view.ContextMenu.IsVisible = false;

                this.view.PropertyChanged += View_PropertyChanged;

                this.view.Closing += View_Closing;

                this.view.Scroll += View_Scroll;

                this.view.Activated += view_Activated;

                this.view.Deactivated += view_Deactivated;

                try
                {
                    // The constructor throws for a null component or an empty window name. The
                    // exception is logged, roViewController stays null, and the else branch below
                    // logs the failure.
                    roViewController = new ROViewController(this, windowName, recipeGroupNo, trainName, isPreload);
                }
                catch (Exception ex)
                {
                    Logger.SetExceptionLog(LogType.FILE_AND_SERVER,
                                           DisplayMessage.MSGID_COMMONLOGGERID,
                                           GetType().Name + MethodInfo.GetCurrentMethod().Name, ex);
                }

                if (roViewController != null)
                    try
                    {
                        roViewController.Initialize();
                    }
                    catch (Exception ex)
                    {
                        // Cleared after disposal so the scroll, property and activation handlers
                        // see null and do nothing.
                        roViewController.Dispose();
                        roViewController = null;
                        Logger.SetExceptionLog(LogType.FILE_AND_SERVER,
                                               DisplayMessage.MSGID_COMMONLOGGERID,
                                               GetType().Name + MethodInfo.GetCurrentMethod().Name, ex);
                    }
                else
                {
                    Logger.SetLog(LogType.FILE_AND_SERVER,
                                   DisplayMessage.MSGID_COMMONLOGGERID,
                                   GetType().Name + MethodInfo.GetCurrentMethod().Name, "Unable to Create the Controller");
                }
            }
            catch (Exception ex)
            {
                Logger.SetExceptionLog(LogType.FILE_AND_SERVER,
                                       DisplayMessage.MSGID_COMMONLOGGERID,
                                       GetType().Name + MethodInfo.GetCurrentMethod().Name, ex);
            }
            finally
            {
                // Runs on every path, including the early return and caught exceptions, so the
                // mutex is never kept past Initiate.
                if (isMutexLocked)
                    preloadMutex.ReleaseMutex();

                Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                                       "<Batch:ProductOverview>", "<Initialize> <---");
            }
        }


        /// <summary>
        /// View that would be shown in the EventManager
        /// </summary>
        public ViewInterfaceModel View
        {
            get { return view; }
        }

        /// <summary>
        /// Height of the Client Workspace
        /// </summary>
        public double ViewHeight
        {
            get
            { return this.viewHeight; }
        }

        /// <summary>
        /// Width of the Client Workspace
        /// </summary>
        public double ViewWidth
        {
            get { return this.viewWidth; }
        }

        #endregion

        #region Execution control methods

        /// <summary>
        /// To Dispose the underlying object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="isDisposing">
        /// when true, releases all resources held by the object.
        /// when false, only those resources which shall be reclaimed by garbage-collector are held by the object.
        /// </param>
        private void Dispose(bool isDisposing)
        {
            //This function will be used to clear up all the trap hooks that were created.
            if (!isDisposed)
            {
                try
                {
                    if (isDisposing)
                    {
                        Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                                   "<Batch:ProductOverview>", "<Dispose> -->");
                        // Application outlives this control, so the handler must be removed or the
                        // application keeps this instance reachable.
                        Application.Current.DispatcherUnhandledException -= Current_DispatcherUnhandledException;

                        // Must mirror the subscriptions made in Initiate. Any exception here is
                        // caught and logged, and the object is still marked disposed.
                        view.PropertyChanged -= View_PropertyChanged;
                        view.Closing -= View_Closing;
                        view.Scroll -= View_Scroll;

                        view.Activated -= view_Activated;
                        view.Deactivated -= view_Deactivated;

                        //Dispose Graphic
                        if (roViewController != null)
                        {
                            roViewController.Dispose();
                            roViewController = null;
                        }

                        Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID,
                                   "<Batch:ProductOverview>", "<Dispose> <--");
                    }
                }
                catch (Exception ex)
                {
                    Logger.SetExceptionLog(LogType.FILE_AND_SERVER,
                                           DisplayMessage.MSGID_COMMONLOGGERID,
                                           GetType().Name + MethodInfo.GetCurrentMethod().ToString(), ex);
                }
                finally
                {
                    // Set in finally so a failing cleanup is never attempted twice.
                    isDisposed = true;
                }
            }
        }

        /// <summary>
        /// To perform cleaning up operations if developer miss to call Dispose explicitly.
        /// </summary>
        ~ROView()
        {
            // The finalizer passes false, so no handlers are touched and no controller is
            // disposed. That work needs the UI thread and live objects.
            Dispose(false);
        }

        #endregion
    }
}
