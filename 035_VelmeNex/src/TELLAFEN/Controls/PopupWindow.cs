/*
 * Base window whose toolbar lists RoutedUICommands. The static constructor creates four shared
 * commands, registers both dependency properties and adds a class-wide binding for the shell
 * close-window command. Each instance starts with an empty observable command list, and any change
 * to that list switches ToolbarVisibility between Visible and Collapsed. Subclasses only add
 * commands to ToolbarCommands and attach their own CommandBindings; the ItemsControl named
 * PART_WindowToolBar in the template is the part declared to show them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Windows.Shell;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Input;

namespace TELLAFEN.Controls
{
    [TemplatePart(Name = "PART_WindowToolBar", Type = typeof(ItemsControl))]
    public class PopupWindow : Window
    {
        public static readonly RoutedUICommand YesCommand;
        public static readonly RoutedUICommand NoCommand;
        public static readonly RoutedUICommand SaveCommand;
        public static readonly RoutedUICommand CloseCommand;

        static PopupWindow()
        {
            YesCommand = new RoutedUICommand("确定", "Yes", typeof(PopupWindow));
            NoCommand = new RoutedUICommand("取消", "No", typeof(PopupWindow));
            SaveCommand = new RoutedUICommand("保存", "Save", typeof(PopupWindow));
            CloseCommand = new RoutedUICommand("关闭", "Close", typeof(PopupWindow));

            // Defaults to Collapsed, which matches the empty list each constructor creates.
            ToolbarVisibilityProperty = DependencyProperty.Register("ToolbarVisibility", typeof(Visibility), typeof(PopupWindow), new PropertyMetadata(Visibility.Collapsed, (d, e) => (d as PopupWindow).OnToolbarVisibilityChanged(e)));

            ToolbarCommandsProperty = DependencyProperty.Register("ToolbarCommands", typeof(ObservableCollection<RoutedUICommand>), typeof(PopupWindow), new PropertyMetadata((d,e) => (d as PopupWindow).OnToolbarCommandsChanged(e))
                );

            // Makes the theme style keyed to PopupWindow, and so its template, apply instead of
            // the plain Window style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PopupWindow), new FrameworkPropertyMetadata(typeof(PopupWindow)));

            // Registered once for the class, so every PopupWindow and subclass handles
            // close-window without an instance binding; the command parameter must be the Window
            // to close.
            CommandManager.RegisterClassCommandBinding(typeof(PopupWindow), new CommandBinding(Microsoft.Windows.Shell.SystemCommands.CloseWindowCommand, OnSystemCommandCloseWindow));
        }

        private static void OnSystemCommandCloseWindow(object sender, ExecutedRoutedEventArgs e)
        {
            Microsoft.Windows.Shell.SystemCommands.CloseWindow((Window)e.Parameter);
        }

        public PopupWindow()
        {
            // Created and hooked per instance before any subclass code runs, so subclass
            // constructors can add commands at once; the private setter keeps the watched instance
            // from being replaced from outside.
            ToolbarCommands = new ObservableCollection<RoutedUICommand>();
            ToolbarCommands.CollectionChanged += Commands_CollectionChanged;
        }
        
        private void Commands_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Recomputed from the current count on each change, e.g. adding Save then Close gives
            // 2 and Visible, clearing gives 0 and Collapsed.
            ToolbarVisibility = ToolbarCommands.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        #region ToolbarVisibility 依赖属性
        public static readonly DependencyProperty ToolbarVisibilityProperty;

        public Visibility ToolbarVisibility
        {
            get { return (Visibility)GetValue(ToolbarVisibilityProperty); }
            set { SetValue(ToolbarVisibilityProperty, value); }
        }

        private void OnToolbarVisibilityChanged(DependencyPropertyChangedEventArgs e)
        {
            var visibility = (Visibility)e.NewValue;
        }
        #endregion

        #region ToolbarCommands 依赖属性
        public static readonly DependencyProperty ToolbarCommandsProperty;

        public ObservableCollection<RoutedUICommand> ToolbarCommands
        {
            get { return (ObservableCollection<RoutedUICommand>)GetValue(ToolbarCommandsProperty); }
            private set { SetValue(ToolbarCommandsProperty, value); }
        }

        private void OnToolbarCommandsChanged(DependencyPropertyChangedEventArgs e)
        {
            var commands = (ObservableCollection<RoutedUICommand>)e.NewValue;
        }
        #endregion
    }
}
