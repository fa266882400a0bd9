/*
 * Adapts delegates to ICommand in two forms, one without and one with a typed parameter. Each form
 * runs its execute delegate and treats a missing can-execute delegate as always executable. The
 * explicit ICommand methods forward to the public ones, and the generic form casts the parameter.
 * CanExecuteChanged is raised only when RaiseCanExecuteChanged is called, so callers must call it
 * when the condition behind canExecuteMethod changes.
 */
using System;
using System.Windows.Input;

namespace RALNEZO.AppLib.WPF.MVVM
{
    /// <summary>
    /// 无参数的委托命令
    /// ICommand lives in System.dll, so this needs no WPF assembly.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;
        private readonly Func<bool> canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            // Execute has no fallback, so a null execute delegate is refused here instead of
            // failing at first use.
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute()
        {
            return canExecuteMethod == null || canExecuteMethod();
        }

        public void Execute()
        {
            executeMethod();
        }

        /// <summary>
        /// 通知命令可执行状态已改变
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // Copying the handler to a local keeps an unsubscribe on another thread from making it
            // null between the check and the call.
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }

    /// <summary>
    /// 带参数的委托命令
    /// A null parameter is passed on as default(T).
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;
        private readonly Func<T, bool> canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, null)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            if (executeMethod == null)
                throw new ArgumentNullException("executeMethod");
            this.executeMethod = executeMethod;
            this.canExecuteMethod = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter)
        {
            return canExecuteMethod == null || canExecuteMethod(parameter);
        }

        public void Execute(T parameter)
        {
            executeMethod(parameter);
        }

        /// <summary>
        /// 通知命令可执行状态已改变
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        bool ICommand.CanExecute(object parameter)
        {
            // A non-null argument of another type throws InvalidCastException: for
            // DelegateCommand<int>, a boxed long fails, while null becomes 0.
            return CanExecute(parameter == null ? default(T) : (T)parameter);
        }

        void ICommand.Execute(object parameter)
        {
            // Uses the same conversion as CanExecute, so both delegates see the same parameter.
            Execute(parameter == null ? default(T) : (T)parameter);
        }
    }
}
