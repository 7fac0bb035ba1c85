// Stand-ins for the operator-station wrappers: the operation-error dialog (logged instead of
// shown), the click-mode setting (OVERVIEW_SINGLE_CLICK=1 for single click, read on refresh),
// the main window handle and the foreground window.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Welbetor.IA.iPCS.Platform.Infra.Common;

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.Opx
{
    public static class BkhOpx
    {
        internal static bool isSingleClick;

        public static void OpxCallMissOpe(IntPtr hWnd, int messageNo, string additionalString1,
                                          string additionalString2, string additionalString3,
                                          string additionalString4, string additionalString5)
        {
            Logger.SetLog(LogType.FILE_ONLY, DisplayMessage.MSGID_COMMONLOGGERID, "OpxCallMissOpe",
                          string.Join(" ", messageNo, additionalString1, additionalString2,
                                      additionalString3, additionalString4, additionalString5));
        }

        public static void OpxRefreshClickMode()
        {
            isSingleClick = Environment.GetEnvironmentVariable("OVERVIEW_SINGLE_CLICK") == "1";
        }
    }

    public static class Operation
    {
        /// <summary>The click mode read by the last OpxRefreshClickMode; the kind is not told apart.</summary>
        public static bool BKHSingleClickCk(int kind)
        {
            return BkhOpx.isSingleClick;
        }
    }
}

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.WGen
{
    public static class WindowMessageHandler
    {
        public static IntPtr WindowHandle
        {
            get { return Process.GetCurrentProcess().MainWindowHandle; }
        }
    }
}

namespace Welbetor.IA.iPCS.CENTUMVP.HIS.Wrapper.ClassifiedDefinedWindows
{
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
    }
}
