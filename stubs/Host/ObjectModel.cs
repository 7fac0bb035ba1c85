// Stand-in for the operator-window host's object model: the view interface that the host loads
// a control through, and the model by which it hands the control its arguments and raises its
// window events.
using System;
using System.ComponentModel;

namespace Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel
{
    public enum WindowSizeMode
    {
        FullScreen,
        DualScreen
    }

    public enum ViewType
    {
        Operation,
        Engineering
    }

    public enum ScrollDirections
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public class ScrollEventArgs : EventArgs
    {
        public ScrollEventArgs(ScrollDirections scrollDirection)
        {
            ScrollDirection = scrollDirection;
        }

        public ScrollDirections ScrollDirection { get; private set; }
    }

    public class SystemFunctionCallEventArgs : EventArgs
    {
    }

    /// <summary>A part of the host window (status bar, tool bar, context menu) the view may hide.</summary>
    public class ViewElement
    {
        public bool IsVisible { get; set; } = true;
    }

    public interface IView
    {
        void Initiate(ViewInterfaceModel view);
        ViewInterfaceModel View { get; }
        double ViewHeight { get; }
        double ViewWidth { get; }
        event EventHandler<SystemFunctionCallEventArgs> DefaultSystemFunctionCall;
    }

    public class ViewInterfaceModel : INotifyPropertyChanged
    {
        private bool isVisible = true;
        private string titleBody = string.Empty;
        private string titleComment2 = string.Empty;

        public string Argument { get; set; } = string.Empty;
        public WindowSizeMode ParentWindowSizeMode { get; set; }
        public bool IsLone { get; set; } = true;
        public ViewElement StatusBar { get; } = new ViewElement();
        public ViewElement ToolBar { get; } = new ViewElement();
        public ViewElement ContextMenu { get; } = new ViewElement();
        public ViewType Type { get; set; }
        public object Session { get; set; }
        public int ID { get; set; }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; OnPropertyChanged("IsVisible"); }
        }

        public string TitleBody
        {
            get { return titleBody; }
            set { titleBody = value; OnPropertyChanged("TitleBody"); }
        }

        public string TitleComment2
        {
            get { return titleComment2; }
            set { titleComment2 = value; OnPropertyChanged("TitleComment2"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public event EventHandler Closing;
        public event EventHandler<ScrollEventArgs> Scroll;
        public event EventHandler Activated;
        public event EventHandler Deactivated;

        public void RaiseClosing() { Closing?.Invoke(this, EventArgs.Empty); }
        public void RaiseScroll(ScrollDirections direction) { Scroll?.Invoke(this, new ScrollEventArgs(direction)); }
        public void RaiseActivated() { Activated?.Invoke(this, EventArgs.Empty); }
        public void RaiseDeactivated() { Deactivated?.Invoke(this, EventArgs.Empty); }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
