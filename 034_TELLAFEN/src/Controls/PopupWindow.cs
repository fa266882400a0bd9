/*
 * A custom WPF window whose template is expected to hold an ItemsControl named PART_WindowToolBar,
 * which shows the commands placed in ToolbarCommands. The constructor gives each window its own
 * observable command list, and every change to that list sets ToolbarVisibility, so the toolbar is
 * shown exactly while the list is not empty. After the template is applied, the toolbar element is
 * cached so that GetToolBarButton can search its visual tree for a button by its content text. A
 * class-level command binding lets the standard close-window command close the window given as its
 * parameter.
 */
using System;
using System.Collections.ObjectModel;


using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

using System.Windows.Media;

namespace TELLAFEN.Controls
{
    /// <summary>
    /// 自定义的Window
    /// 工具栏中的命令由ToolbarCommands提供，并控制工具栏的显示
    /// </summary>
    [TemplatePart(Name = "PART_WindowToolBar", Type = typeof(ItemsControl))]
    public class PopupWindow : Window
    {
        static PopupWindow()
        {
            // Makes WPF look up the style keyed by this type, so the template that supplies
            // PART_WindowToolBar is used instead of the plain Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow),
                new FrameworkPropertyMetadata(typeof(PopupWindow)));

            // Registered once for the class, so a CloseWindowCommand raised inside any PopupWindow
            // is handled here without each instance adding its own binding.
            CommandManager.RegisterClassCommandBinding(typeof(PopupWindow),
              new CommandBinding(System.Windows.SystemCommands.CloseWindowCommand,
              OnSystemCommandCloseWindow));
          
        }

        private static void OnSystemCommandCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            // The command parameter is cast straight to Window, so whoever raises the command must
            // pass the window to close as CommandParameter.
            System.Windows.SystemCommands.CloseWindow((Window)e.Parameter);
        }

        /// <summary>
        /// The first constructor argument is the display text and the second is the command name;
        /// all four commands are owned by PopupWindow and can be added to ToolbarCommands.
        /// </summary>
        public static readonly RoutedUICommand YesCommand = new RoutedUICommand("确定", "Yes", typeof(PopupWindow));

        public static readonly RoutedUICommand NoCommand = new RoutedUICommand("取消", "No", typeof(PopupWindow));
       
        public static readonly RoutedUICommand SaveCommand = new RoutedUICommand("保存", "Save", typeof(PopupWindow));

        public static readonly RoutedUICommand CloseCommand = new RoutedUICommand("关闭", "Close", typeof(PopupWindow));

        public PopupWindow()
        {
            // A new collection is created per instance because the dependency property has no
            // default value, and the change handler is attached to this collection only.
            this.ToolbarCommands = new ObservableCollection<RoutedUICommand>();
            this.ToolbarCommands.CollectionChanged += Commands_CollectionChanged;
        }

        #region 重写方法

        /// <summary>
        /// Stays null until OnApplyTemplate runs, and also stays null if the template has no
        /// ItemsControl with that part name.
        /// </summary>
        private ItemsControl _windowToolbar = null;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The `as` cast yields null rather than throwing when the part is missing or has
            // another type.
            _windowToolbar = this.Template.FindName("PART_WindowToolBar", this) as ItemsControl;
        }

        /// <summary>
        /// Call only after the template has been applied and the toolbar items have been generated,
        /// because the search starts from the cached toolbar element.
        /// </summary>
        public Button GetToolBarButton(string text)
        {
            return FindButtonInItemsPanel(_windowToolbar, text);
        }

        #endregion 重写方法



        #region 事件处理函数

        /// <summary>
        /// 集合改变事件句柄
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Commands_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The property's default is Collapsed, so the toolbar stays hidden until the first
            // command is added, and it collapses again when the list is emptied.
            this.ToolbarVisibility = this.ToolbarCommands.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region 私有函数

        /// <summary>
        /// Depth-first search of the visual tree that returns the first Button found, or null when
        /// no button matches.
        /// </summary>
        private Button FindButtonInItemsPanel(Visual parent, string text)
        {
            int childCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childCount; i++)
            {
                Visual v = (VisualTreeHelper.GetChild(parent, i) as Visual);
                if (v is Button)
                {
                    Button btn = (Button)v;
                    // Compares the button's content as a string for exact, case-sensitive equality
                    // with the given text.
                    if (btn.Content.ToString() == text)
                    {
                        return btn;
                    }
                }
                else
                {
                    // Only non-button elements are searched further, so buttons nested inside
                    // another button are never reached.
                    Button found = FindButtonInItemsPanel(v, text);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
        #endregion

        #region 控制工具栏的显示隐藏
        /// <summary>
        /// 工具栏是否可见
        /// </summary>
        public Visibility ToolbarVisibility
        {
            get { return (Visibility)GetValue(ToolbarVisibilityProperty); }
            set { SetValue(ToolbarVisibilityProperty, value); }
        }

        /// <summary>
        /// 注册工具栏是否可见的属性
        /// </summary>
        public static readonly DependencyProperty ToolbarVisibilityProperty =
            DependencyProperty.Register("ToolbarVisibility", typeof(Visibility), typeof(PopupWindow),
            new PropertyMetadata(Visibility.Collapsed, (d, e) => (d as PopupWindow).OnToolbarVisibilityChanged(e)));

        /// <summary>
        /// Called by the property-changed callback each time ToolbarVisibility takes a new value;
        /// the body only reads that value.
        /// </summary>
        private void OnToolbarVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
            Visibility newVisible = (Visibility)e.NewValue;
        }
        #endregion

        #region 控制工具栏上的指令

        /// <summary>
        /// 工具栏中的命令
        /// </summary>
        public ObservableCollection<RoutedUICommand> ToolbarCommands
        {
            get { return (ObservableCollection<RoutedUICommand>)GetValue(ToolbarCommandsProperty); }
            // The setter is private, so outside code can change the commands only through the
            // collection created in the constructor.
            private set { SetValue(ToolbarCommandsProperty, value); }
        }

        /// <summary>
        /// 注册工具栏中的命令
        /// </summary>
        public static readonly DependencyProperty ToolbarCommandsProperty =
            DependencyProperty.Register("ToolbarCommands",
            typeof(ObservableCollection<RoutedUICommand>), typeof(PopupWindow),
            new PropertyMetadata(
                    (d, e) => (d as PopupWindow).OnToolbarCommandsChanged(e)));

        /// <summary>
        /// Called by the property-changed callback when the ToolbarCommands property is given a new
        /// collection, which happens in the constructor.
        /// </summary>
        private void OnToolbarCommandsChanged(DependencyPropertyChangedEventArgs e)
        {
            ObservableCollection<RoutedUICommand> newval = (ObservableCollection<RoutedUICommand>)e.NewValue;
        }

        #endregion

    }
}
