/*
 * Picks the mouse cursor for a drawing tool. None, Crop and any tool without its own case get the
 * standard arrow. Each other tool loads its .cur file from the Assets/Cursors folder under the
 * application path.
 */
using AbCommons.Helper;
using Schirmfoto.Model.Enums;
using Schirmfoto.View.Windows;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Schirmfoto.Helper
{
    class ToolConverter
    {
        public static Cursor ConvertToCursor(ToolType tool)
        {
            string folder = Path.Combine(ApplicationPathHelper.GetApplicationPath(), "Assets", "Cursors");
            string file = "";

            switch (tool)
            {
                case ToolType.None:
                    return Cursors.Arrow;
                case ToolType.Crop:
                    return Cursors.Arrow;
                case ToolType.Text:
                    file = "text.cur";
                    break;
                case ToolType.Arrow:
                    file = "arrow.cur";
                    break;
                case ToolType.Marker:
                    file = "marker.cur";
                    break;
                case ToolType.Blacker:
                    file = "blacker.cur";
                    break;
                case ToolType.Pen:
                    file = "pen.cur";
                    break;
                case ToolType.Circle:
                    file = "ellipse.cur";
                    break;
                case ToolType.Rectangle:
                    file = "rectangle.cur";
                    break;
                case ToolType.Enumeration:
                    file = "enumeration.cur";
                    break;
                default:
                    return Cursors.Arrow;
            }

            // The cursor is set on the main window's ToolCursor StackPanel resource and then read
            // back from it. This needs the current main window to be a MainWindow that holds that
            // resource.
            MainWindow mw = Application.Current.MainWindow as MainWindow;
            StackPanel panel = (StackPanel)mw.Resources["ToolCursor"];
            // A new Cursor is built from the file on every call.
            panel.Cursor = new Cursor(Path.Combine(folder, file));

            return panel.Cursor;
        }
    }
}
