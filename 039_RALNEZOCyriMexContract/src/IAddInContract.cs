/*
 * Pipeline contract that the host calls across the add-in isolation boundary; Run hands back the
 * UI as a native-handle contract instead of a WPF element.
 */
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using RALNEZO.CyriMex.HostContext;

namespace RALNEZO.CyriMex
{
    /// <summary>
    /// 宿主与应用之间的契约
    /// </summary>
    [AddInContract]
    public interface IAddInContract : IContract
    {
        ReturnValue Init(IHostContext context);

        INativeHandleContract Run();

        Role[] GetRoles();

        ReturnValue SetUserRoles(UserRole[] userRoles);

        int GetNoticeCount(string userName);

        ReturnValue Close();

        ReturnValue Backup();
    }
}
