/*
 * Exposes an add-in contract to the host as a HostView, passing every call directly to the
 * contract and returning its result unchanged; only Run changes the type of what comes back.
 */
namespace RALNEZO.CyriMex
{
    using System.AddIn.Pipeline;

    [HostAdapterAttribute()]
    public partial class AddInContractToViewAdapter : HostView
    {
        public AddInContractToViewAdapter(IAddInContract contract)
        {
            this._contract = contract;
            // The ContractHandle acquires a lifetime token on the contract, keeping the add-in
            // alive for as long as this adapter holds the handle.
            this._handle = new ContractHandle(contract);
        }

        public override HostContext.ReturnValue Init(HostContext.IHostContext context)
        {
            return _contract.Init(context);
        }

        public override System.Windows.FrameworkElement Run()
        {
            // The contract hands back its UI as a native handle contract; this converts it into a
            // WPF element the host can place in its own visual tree.
            return FrameworkElementAdapters.ContractToViewAdapter(_contract.Run());
        }

        public override HostContext.Role[] GetRoles()
        {
            return _contract.GetRoles();
        }

        public override HostContext.ReturnValue SetUserRoles(HostContext.UserRole[] userRoles)
        {
            return _contract.SetUserRoles(userRoles);
        }

        public override int GetNoticeCount(string userName)
        {
            return _contract.GetNoticeCount(userName);
        }

        public override HostContext.ReturnValue Close()
        {
            return _contract.Close();
        }

        public override HostContext.ReturnValue Backup()
        {
            return _contract.Backup();
        }
    }
}
