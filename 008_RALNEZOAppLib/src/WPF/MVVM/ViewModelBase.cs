using System.ComponentModel;

namespace RALNEZO.AppLib.WPF.MVVM
{
    /// <summary>
    /// 视图模型基类
    /// Raises PropertyChanged for the view's bindings; needs no WPF assembly.
    /// </summary>
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 通知属性已改变
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
