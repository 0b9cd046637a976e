/*
 * Settings window whose DataContext is a SettingsViewModel resolved from the application's Autofac
 * container. The window title and the checkbox and text labels come from translation keys.
 * Pressing the left button on the header drags the window, and leaving the header resets the
 * cursor to an arrow.
 */
using System;
using System.Windows;
using System.Windows.Input;
using AbDefault;
using Autofac;
using CaptureAndTray.ViewModel.ViewModels;

namespace CaptureAndTray.View.Windows
{
    public partial class TraySettings : Window
    {
        // Eigenschaften & Methoden

        #region c'tor

        public TraySettings()
        {
            InitializeComponent();
            // Writes the current process id to the debug log.
            AbstractApplication.Log.Debug(System.Diagnostics.Process.GetCurrentProcess().Id);

            DataContext = App.Container.Resolve<SettingsViewModel>();
            // The translated settings title is a format string, and the translated program name
            // fills its placeholder.
            Title = string.Format(AbstractApplication.Language.GetTranslation("Schirmfoto.Settings"), AbstractApplication.Language.GetTranslation("Schirmfoto.ProgramName"));
            PlayCameraSoundCheckBox.Content = AbstractApplication.Language.GetTranslation("Schirmfoto.PlayCameraSound");
            DefaultCaptureActionText.Text = AbstractApplication.Language.GetTranslation("Schirmfoto.DefaultCaptureAction");
            StartOnStartupCheckBox.Content = AbstractApplication.Language.GetTranslation("Schirmfoto.StartOnStartup");
            UsePrintKeyCheckBox.Content = AbstractApplication.Language.GetTranslation("Schirmfoto.UsePrintKey");

            Header.MouseLeftButtonDown += OnMoveWindow;
            Header.MouseLeave += Header_MouseLeave;
        }

        #endregion

        #region Header_MouseLeave

        private void Header_MouseLeave(object sender, MouseEventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        #endregion

        #region OnMoveWindow

        /// <summary>
        /// this Methode improves the DragMove Operation
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <exception cref="InvalidOperationException"></exception>
        private void OnMoveWindow(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // if our window is not maximized and we have focus
                // and our left mousebutton is pressed
                // then we can call DragMove with no problem
                if (WindowState == WindowState.Normal && IsActive &&
                    e.LeftButton == MouseButtonState.Pressed)
                {
                    // DragMove throws when the left button is not down, which is why the condition
                    // above checks for it first. Marking the event handled stops it from reaching
                    // other handlers.
                    DragMove();
                    e.Handled = true;
                }
            }
            catch (Exception exception)
            {
                AbstractApplication.Log.Error("DragMove failed", exception);
                // The original exception is concatenated into the message as text and is not
                // passed on as the inner exception. Callers therefore get only its string form.
                throw new InvalidOperationException(
                    "DragMoveFail" +
                    exception);
            }
        }

        #endregion
    }
}
