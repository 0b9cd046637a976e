/*
 * Shows an intro window that the user can drag by its header and close with a button; its
 * print-key image follows the selected language. Closing stores the checkbox choice in
 * App.Settings.DoNotShowIntro and saves it. Each constructor stores itself in the static Instance,
 * and the header drag handler acts on that instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using AbDefault;
using AbLanguage;
using CaptureAndTray.ViewModel.ViewModels;

namespace CaptureAndTray.View.Windows
{
    /// <summary>
    /// Interaction logic for Intro.xaml
    /// </summary>
    public partial class Intro : Window
    {
        #region Statics

        /// <summary>
        /// Set by every constructor, so it refers to the latest Intro created. It is not cleared
        /// when the window closes.
        /// </summary>
        public static Intro Instance { get; private set; }

        #endregion

        #region Constructor

        public Intro()
        {
            InitializeComponent();
            Instance = this;
            this.Header.MouseLeftButtonDown += OnMoveWindow;
            this.Header.MouseLeave += Header_MouseLeave;

            AdjustPrintkeyImage();
        }

        #endregion

        #region Handler

        private void CloseThisWindow_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable to allow three-state checkboxes, and null is stored the same
            // as unchecked.
            if (ShowIntroCheckbox.IsChecked != null && ShowIntroCheckbox.IsChecked.Value)
            {
                App.Settings.DoNotShowIntro = true;
            }
            else
            {
                App.Settings.DoNotShowIntro = false;
            }
            // The setting is saved before the window closes, whichever way the box is set.
            App.Settings.Save();

            this.Close();
        }

        #endregion

        #region Functions

        /// <summary>
        /// Set Image of printkey to german as default or if german selected.
        /// </summary>
        private void AdjustPrintkeyImage()
        {
            try
            {
                if (AbstractApplication.Language.IsGermanSelected)
                {
                    this.PrintkeyImage.Source = new BitmapImage(new Uri("/Schirmfoto.Commons;component/Resources/Images/printkeyimage_de.png", UriKind.Relative));
                }
                else
                {
                    this.PrintkeyImage.Source = new BitmapImage(new Uri("/Schirmfoto.Commons;component/Resources/Images/printkeyimage.png", UriKind.Relative));
                }
            }
            catch (Exception)
            {
                // If the language lookup throws, the non-German image is used.
                this.PrintkeyImage.Source = new BitmapImage(new Uri("/Schirmfoto.Commons;component/Resources/Images/printkeyimage.png", UriKind.Relative));
            }
        }
        private void Header_MouseLeave(object sender, MouseEventArgs e)
        {
            // Restores the arrow cursor when the pointer leaves the header.
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        /// <summary>
        /// Moves the window while the left mouse button is held down on the header.
        /// </summary>
        /// <param name="sender">object can be anything</param>
        /// <param name="e">EventArgs</param>
        private void OnMoveWindow(object sender, MouseButtonEventArgs e)
        {
            // DragMove works only while the left button is down, so the window state, activity and
            // button checks run first. A failure is logged and rethrown wrapped, with the original
            // exception text added to the message.
            try
            {
                // Mouse dragging...
                if (Intro.Instance != null && Intro.Instance.WindowState == WindowState.Normal && Intro.Instance.IsActive && e.LeftButton == MouseButtonState.Pressed)
                {
                    Intro.Instance.DragMove();
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                AbstractApplication.Log?.Error("DragMove failed", ex);
                throw new InvalidOperationException("DragMoveFail" + ex);
            }
        }

        #endregion
    }
}
