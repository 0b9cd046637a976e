/*
 * Declares attached properties that let a style or template place a glyph beside a button's text:
 * the glyph content, its dock side, margin, width and height, and a style for the text. The class
 * only registers and exposes the values and has no change callbacks, so they take effect only
 * where a template or style reads them.
 */
using System.Windows;
using System.Windows.Controls;

namespace Schirmfoto.Commons.View.Extensions
{
   public static class ButtonManager
    {
        /// <summary>
        /// Typed as object, so any value can be attached; null by default.
        /// </summary>
        public static readonly DependencyProperty GlyphTemplateProperty =
            DependencyProperty.RegisterAttached("GlyphTemplate", typeof(object), typeof(ButtonManager), new PropertyMetadata(null));

        public static object GetGlyphTemplate(DependencyObject obj) => obj.GetValue(GlyphTemplateProperty);
        public static void SetGlyphTemplate(DependencyObject obj, object value) => obj.SetValue(GlyphTemplateProperty, value);

        public static readonly DependencyProperty GlyphDockProperty =
            DependencyProperty.RegisterAttached("GlyphDock", typeof(Dock), typeof(ButtonManager), new PropertyMetadata(Dock.Left));

        /// <summary>
        /// Getters cast the stored value. Each property is registered with a typed default, so
        /// reading an element that never set one returns that default, here Dock.Left, never null.
        /// </summary>
        public static Dock GetGlyphDock(DependencyObject obj) => (Dock)obj.GetValue(GlyphDockProperty);
        public static void SetGlyphDock(DependencyObject obj, Dock value) => obj.SetValue(GlyphDockProperty, value);

        public static readonly DependencyProperty GlyphMarginProperty =
            DependencyProperty.RegisterAttached("GlyphMargin", typeof(Thickness), typeof(ButtonManager), new PropertyMetadata(new Thickness(4)));

        public static Thickness GetGlyphMargin(DependencyObject obj) => (Thickness)obj.GetValue(GlyphMarginProperty);
        public static void SetGlyphMargin(DependencyObject obj, Thickness value) => obj.SetValue(GlyphMarginProperty, value);

        /// <summary>
        /// The default is cast to double because WPF requires a default value to match the
        /// registered type exactly; a plain int 12 would make registration throw.
        /// </summary>
        public static readonly DependencyProperty GlyphWidthProperty =
            DependencyProperty.RegisterAttached("GlyphWidth", typeof(double), typeof(ButtonManager), new PropertyMetadata((double)12));

        public static double GetGlyphWidth(DependencyObject obj) => (double)obj.GetValue(GlyphWidthProperty);
        public static void SetGlyphWidth(DependencyObject obj, double value) => obj.SetValue(GlyphWidthProperty, value);

        public static readonly DependencyProperty GlyphHeightProperty =
            DependencyProperty.RegisterAttached("GlyphHeight", typeof(double), typeof(ButtonManager), new PropertyMetadata((double)12));

        public static double GetGlyphHeight(DependencyObject obj) => (double)obj.GetValue(GlyphHeightProperty);
        public static void SetGlyphHeight(DependencyObject obj, double value) => obj.SetValue(GlyphHeightProperty, value);

        public static readonly DependencyProperty TextStyleProperty =
            DependencyProperty.RegisterAttached("TextStyle", typeof(Style), typeof(ButtonManager), new PropertyMetadata(null));


        public static Style GetTextStyle(DependencyObject obj) => (Style)obj.GetValue(TextStyleProperty);
        public static void SetTextStyle(DependencyObject obj, Style value) => obj.SetValue(TextStyleProperty, value);
    }
}
