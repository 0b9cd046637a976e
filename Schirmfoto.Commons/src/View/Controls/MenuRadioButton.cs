/*
 * A RadioButton with one added bool dependency property, HasPopup, false by default; the class
 * attaches no behaviour to it, so styles decide its effect.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.Commons.View.Controls
{
    public class MenuRadioButton : RadioButton
    {
        public bool HasPopup
        {
            get { return (bool)GetValue(HasPopupProperty); }
            set { SetValue(HasPopupProperty, value); }
        }

        public static readonly DependencyProperty HasPopupProperty =
            DependencyProperty.Register("HasPopup", typeof(bool), typeof(MenuRadioButton), new PropertyMetadata(false));
    }
}
