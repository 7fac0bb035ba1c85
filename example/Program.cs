// The start: does the operator-window host's part for one overview window and no more.
// Usage: example RL 01.M01 | example RL {<PL>}
using System;
using System.Windows;
using System.Windows.Input;
using Welbetor.IA.iPCS.CENTUMVP.HIS.Batch.ProductOverview.View.Window;
using Welbetor.IA.iPCS.Products.Control.CWA.ObjectModel;

public static class Program
{
    /// <summary>
    /// The order must match ScrollDirections (UP, DOWN, LEFT, RIGHT), since a key's index here is
    /// cast to that enum: PageUp at 0 gives UP, Right at 3 gives RIGHT.
    /// </summary>
    private static readonly Key[] ScrollKeys = { Key.PageUp, Key.PageDown, Key.Left, Key.Right };

    [STAThread]
    public static void Main(string[] args)
    {
        Application application = new Application();
        ViewInterfaceModel model = new ViewInterfaceModel { Argument = string.Join(" ", args), ID = 1 };
        ROView roView = new ROView();
        roView.Initiate(model);
        Window window = new Window { Content = roView, Width = 800, Height = 500 };
        // Any property change of the model rewrites the title, not only a change to a title
        // property.
        model.PropertyChanged += (sender, e) => window.Title = model.TitleBody + model.TitleComment2;
        // Set once here as well, because the handler above runs only on a later change.
        window.Title = model.TitleBody + model.TitleComment2;
        window.Activated += (sender, e) => model.RaiseActivated();
        window.Deactivated += (sender, e) => model.RaiseDeactivated();
        // Only Minimized counts as hidden; Normal and Maximized both set IsVisible to true.
        window.StateChanged += (sender, e) => model.IsVisible = window.WindowState != WindowState.Minimized;
        window.KeyDown += (sender, e) =>
        {
            // A key not in ScrollKeys gives -1 and is ignored.
            int index = Array.IndexOf(ScrollKeys, e.Key);
            if (index >= 0)
            {
                model.RaiseScroll((ScrollDirections)index);
            }
        };
        window.Closing += (sender, e) =>
        {
            // Closing is raised before the view is disposed.
            model.RaiseClosing();
            roView.Dispose();
        };
        application.Run(window);
    }
}
