/*
 * A ScrollViewer that exposes two Visibility dependency properties, CanUp and CanDown, and
 * recalculates both on every scroll change so a template or binding can show or hide up and down
 * indicators.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELLAFEN.Controls
{
    public class TELLAFENScollViewer : ScrollViewer
    {
        public static readonly DependencyProperty CanUpProperty = DependencyProperty.Register("CanUp", typeof(Visibility), typeof(TELLAFENScollViewer),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => (d as TELLAFENScollViewer).OnCanUpChanged(e))));

        public static readonly DependencyProperty CanDownProperty = DependencyProperty.Register("CanDown", typeof(Visibility), typeof(TELLAFENScollViewer),
            new PropertyMetadata(new PropertyChangedCallback((d, e) => (d as TELLAFENScollViewer).OnCanDownChanged(e))));

        static TELLAFENScollViewer()
        {
            // Makes WPF look up a style keyed by this type instead of reusing ScrollViewer's, so a
            // matching style must exist in theme resources.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TELLAFENScollViewer), new FrameworkPropertyMetadata(typeof(TELLAFENScollViewer)));
        }

        public Visibility CanUp
        {
            get { return (Visibility)GetValue(CanUpProperty); }
            set { SetValue(CanUpProperty, value); }
        }

        private void OnCanUpChanged(DependencyPropertyChangedEventArgs e)
        {
            Visibility extent = (Visibility)e.NewValue;
        }

        public Visibility CanDown
        {
            get { return (Visibility)GetValue(CanDownProperty); }
            set { SetValue(CanDownProperty, value); }
        }

        private void OnCanDownChanged(DependencyPropertyChangedEventArgs e)
        {
            Visibility extent = (Visibility)e.NewValue;
        }

        protected override void OnScrollChanged(ScrollChangedEventArgs e)
        {
            base.OnScrollChanged(e);
            // Visible once the content has moved away from the top; offset 0 gives Collapsed.
            CanUp = e.VerticalOffset > 0 ? Visibility.Visible : Visibility.Collapsed;
            // Collapsed only when the offset exactly equals ScrollableHeight; with
            // ScrollableHeight 200, offset 150 gives Visible, and when content fits (both 0) CanUp
            // and CanDown are both Collapsed.
            CanDown = e.VerticalOffset != ScrollableHeight ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
