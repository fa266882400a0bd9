/*
 * Add-in-side pipeline adapter. It wraps the add-in's AddInView and forwards every contract call
 * to it unchanged, except Run, whose WPF element is converted to an INativeHandleContract.
 * ContractBase supplies the IContract lifetime members that the contract inherits.
 */
namespace RALNEZO.CyriMex
{
    using System.AddIn.Contract;
    using System.AddIn.Pipeline;

    [AddInAdapterAttribute()]
    public class AddInViewToContractAdapter : ContractBase, IAddInContract
    {
        private AddInView _view;

        /// <summary>
        /// The pipeline passes in the add-in's view, and every method calls through it.
        /// </summary>
        public AddInViewToContractAdapter(AddInView view)
        {
            this._view = view;
        }

        public HostContext.ReturnValue Init(HostContext.IHostContext context)
        {
            return _view.Init(context);
        }

        public INativeHandleContract Run()
        {
            // 应用的 WPF 元素须转为可跨应用程序域的界面契约，宿主端再转回 FrameworkElement
            return FrameworkElementAdapters.ViewToContractAdapter(_view.Run());
        }

        public HostContext.Role[] GetRoles()
        {
            return _view.GetRoles();
        }

        public HostContext.ReturnValue SetUserRoles(HostContext.UserRole[] userRoles)
        {
            return _view.SetUserRoles(userRoles);
        }

        public int GetNoticeCount(string userName)
        {
            return _view.GetNoticeCount(userName);
        }

        public HostContext.ReturnValue Close()
        {
            return _view.Close();
        }

        public HostContext.ReturnValue Backup()
        {
            return _view.Backup();
        }
    }
}
