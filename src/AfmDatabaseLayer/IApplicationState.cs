/*
 * Holds the main window's state, size and position, with Size and Point from System.Drawing and
 * WindowState from WPF.
 */
using System.Drawing;
using WindowState = System.Windows.WindowState;
namespace AfmDatabaseLayer
{
    public interface IApplicationState
    {
        WindowState MainWindowState { get; set; }
        Size MainWindowSize { get; set; }
        Point MainWindowLocation { get; set; }
    }
}
