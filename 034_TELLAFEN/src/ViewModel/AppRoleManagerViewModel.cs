/*
 * Lets the user assign users to one role of an installed application, with a service-reported
 * result and Chinese message boxes. The constructor loads the installed applications from the base
 * service. Selecting an application finds its add-in token by name, activates it into plug and
 * fills AppRoles from it. Selecting a role fetches all users and the users already holding that
 * app role, and splits them into AssignedUser and PendingUser. The move commands shift users
 * between those two lists, and Save writes the assigned list first to the add-in in plug and then
 * to the base service, so an application and a role must be selected before saving.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RALNEZO.AppLib.WPF.MVVM;
using Entity;
using TELLAFEN.AppCode;
using System.AddIn.Hosting;
using System.Windows.Input;
using RALNEZO.CyriMex.HostContext;
using System.Windows;
using InternalServiceManager.Interface;
using User = Entity.User;
using Role = RALNEZO.CyriMex.HostContext.Role;

namespace TELLAFEN.ViewModel
{
    class AppRoleManagerViewModel:ViewModelBase
    {
        /// <summary>
        /// Holds the add-in activated by the most recent OnSelectApp that found a matching token;
        /// Save sends the role assignments through this instance.
        /// </summary>
        private RALNEZO.CyriMex.HostView plug;

        /// <summary>
        /// Any exception from GetBaseService or GetInstalledApps propagates out of the constructor
        /// once the finally block has closed the retriever.
        /// </summary>
        public AppRoleManagerViewModel()
        {
            ServiceRetriever retriever = new ServiceRetriever();
            try
            {
                IBaseService service = retriever.GetBaseService();
                this.installedApps = new ObservableCollection<InstalledApp>(service.GetInstalledApps());
            }
            finally
            {
                retriever.CloseBaseService();
            }

            // These three collections are created once here and afterwards only cleared and
            // refilled, so bindings to these instances stay valid; their setters are private.
            this.appRoles = new ObservableCollection<Role>();
            this.pendingUser= new ObservableCollection <User>();
            this.assignedUser = new ObservableCollection<User>();
        }

        #region properties
        private InstalledApp selectedApp;
        /// <summary>
        /// The setter raises no change notification; OnSelectApp, OnSelectRole and Save read
        /// whatever value is current when they run.
        /// </summary>
        public InstalledApp SelectedApp
        {
            get { return selectedApp; }
            set { selectedApp = value; }
        }

        private ObservableCollection<InstalledApp> installedApps;
        public ObservableCollection<InstalledApp> InstalledApps
        {
            get { return installedApps; }
            private set { installedApps = value; }
        }

        private ObservableCollection<Role> appRoles;
        public ObservableCollection<Role> AppRoles
        {
            get { return appRoles; }
            private set { appRoles = value; }
        }

        private Role selectedRole;
        public Role SelectedRole
        {
            get { return selectedRole; }
            set { selectedRole = value; }
        }

        private ObservableCollection<User> pendingUser;
        public ObservableCollection <User> PendingUser
        {
            get { return pendingUser; }
            private set { pendingUser = value; }
        }

        private ObservableCollection<User> assignedUser;
        public ObservableCollection<User> AssignedUser
        {
            get { return assignedUser; }
            private set { assignedUser = value; }
        }
        #endregion

        #region commands
        private DelegateCommand installedAppSelectedCommand;
        public ICommand InstalledAppSelectedCommand
        {
            get
            {
                if (installedAppSelectedCommand == null)
                {
                    // The command is built on first read and cached; its can-execute delegate
                    // returns true, so it is always enabled.
                    installedAppSelectedCommand = new DelegateCommand(OnSelectApp, () => { return true; });
                }
                return installedAppSelectedCommand;
            }
        }

        private DelegateCommand roleSelectedCommand;
        public DelegateCommand RoleSelectedCommand
        {
            get
            {
                if (roleSelectedCommand == null)
                {
                    roleSelectedCommand = new DelegateCommand(OnSelectRole, () => { return true; });
                }
                return roleSelectedCommand;
            }
        }

        /// <summary>
        /// The IList parameter is the set of users the view passes in; OnSelectUser and
        /// OnUnSelectUser cast each element to User, so a non-User element throws
        /// InvalidCastException.
        /// </summary>
        private DelegateCommand<IList> userSelectCommand;
        public DelegateCommand<IList> UserSelectCommand
        {
            get
            {
                if (userSelectCommand == null)
                {
                    userSelectCommand = new DelegateCommand<IList>(OnSelectUser,(IList b)=>{return true;});
                }
                return userSelectCommand;
            }
        }

        private DelegateCommand<IList> userUnSelectCommand;
        public DelegateCommand<IList> UserUnSelectCommand
        {
            get
            {
                if (userUnSelectCommand == null)
                {
                    userUnSelectCommand = new DelegateCommand<IList>(OnUnSelectUser, (IList b) => { return true; });
                }
                return userUnSelectCommand;
            }
        }

        private DelegateCommand userSelectAllCommand;
        public DelegateCommand UserSelectAllCommand
        {
            get
            {
                if (userSelectAllCommand == null)
                {
                    userSelectAllCommand = new DelegateCommand(OnSelectAllUser, () => { return true; });
                }
                return userSelectAllCommand;
            }
        }

        private DelegateCommand userUnSelectAllCommand;
        public DelegateCommand UserUnSelectAllCommand
        {
            get
            {
                if (userUnSelectAllCommand == null)
                {
                    userUnSelectAllCommand = new DelegateCommand(OnUnSelectAllUser, () => { return true; });
                }
                return userUnSelectAllCommand;
            }
        }

        private DelegateCommand saveCommand;
        public DelegateCommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new DelegateCommand(OnSave, () => { return true; });
                }
                return saveCommand;
            }
        }

        private DelegateCommand<Window> cancelCommand;
        public DelegateCommand<Window> CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand<Window>(OnCancel, (Window w)=> { return true; });
                }
                return cancelCommand;
            }
        }
        #endregion

        #region private methods
        /// <summary>
        /// Clears the role list first, so a null selection, a missing token or a failed activation
        /// all leave AppRoles empty or partly filled.
        /// </summary>
        private void OnSelectApp()
        {
            this.appRoles.Clear();

            if (this.selectedApp == null)
            {
                return;
            }
            AddInToken token = null;
            IList<AddInToken> tokens = TELLAFENContext.AddInTokens;
            // Linear search by name in which the first token whose Name equals the application's
            // Name wins; if none matches, nothing more happens and no message is shown.
            foreach (AddInToken t in tokens)
            {
                if (t.Name == selectedApp.Name)
                {
                    token = t;
                    break;
                }
            }

            if (token != null)
            {
                try
                {
                    // Activates a new add-in instance with full trust on each selection; any
                    // exception from Activate or GetRoles is caught below, and roles added before
                    // the failure stay in the list.
                    plug = token.Activate<RALNEZO.CyriMex.HostView>(AddInSecurityLevel.FullTrust);
                    Role[] roles = plug.GetRoles();
                    foreach (Role r in roles)
                    {
                        appRoles.Add(r);
                    }
                }
                catch
                {
                    MessageBox.Show("获取应用的角色信息失败", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Clears both user lists before anything else, so a null role leaves them empty;
        /// selectedApp must be non-null here because its AppID is read.
        /// </summary>
        private void OnSelectRole()
        {
            this.pendingUser.Clear();
            this.assignedUser.Clear();

            if (this.selectedRole == null)
            {
                return;
            }

            ServiceRetriever retriever = new ServiceRetriever();
            List<User> allUsers = null;
            List<User> assignedUsers = null;
            try
            {
                // Both lists come from a single service session, which is closed in finally even
                // if either call throws.
                IBaseService baseService = retriever.GetBaseService();
                allUsers = baseService.GetUserList();
                assignedUsers = baseService.GetUserByAppRole(selectedApp.AppID, selectedRole.RoleID);
            }
            finally
            {
                retriever.CloseBaseService();
            }

            // Partitions all users by UserID. For example, with all users 1, 2, 3 and assigned
            // users 2, user 2 goes to AssignedUser and users 1 and 3 go to PendingUser; an
            // assigned user missing from the full list is not shown.
            foreach (User u in allUsers)
            {
                if (assignedUsers.Exists(tu => u.UserID == tu.UserID))
                {
                    assignedUser.Add(u);
                }
                else
                {
                    pendingUser.Add(u);
                }
            }
        }

        private void OnSelectUser(IList users)
        {
            // Iterates a snapshot of the passed list; if that list reflects a selection over
            // PendingUser, it changes as items are removed and could not be enumerated safely
            // while they are.
            ArrayList al = new ArrayList(users);
            foreach (object o in al)
            {
                pendingUser.Remove((User)o);
                assignedUser.Add((User)o);
            }
        }

        private void OnUnSelectUser(IList users)
        {
            ArrayList al = new ArrayList(users);
            foreach (object o in al)
            {
                assignedUser.Remove((User)o);
                pendingUser.Add((User)o);
            }
        }

        /// <summary>
        /// Copies the users to an array, clears the source once and then appends them in the same
        /// order; clearing first means the loop does not enumerate a collection it is changing.
        /// </summary>
        private void OnSelectAllUser()
        {
            User[] users = new User[pendingUser.Count];
            pendingUser.CopyTo(users, 0);
            pendingUser.Clear();
            foreach(User user in users)
            {
                assignedUser.Add(user);
            }
        }

        private void OnUnSelectAllUser()
        {
            User[] users = new User[assignedUser.Count];
            assignedUser.CopyTo(users, 0);
            assignedUser.Clear();
            foreach (User user in users)
            {
                pendingUser.Add(user);
            }
        }

        /// <summary>
        /// Discards Save's result; Save is public and returns a bool so that other callers can
        /// learn the outcome.
        /// </summary>
        public void OnSave()
        {
            this.Save();
        }

        /// <summary>
        /// Builds one UserRole per assigned user, each holding only the selected role, and collects
        /// the matching UserIDs. It then saves in two stages, so a failure at the add-in stops the
        /// base service from being called, and it returns true only when both succeed. An empty
        /// assigned list still sends empty arrays.
        /// </summary>
        public bool Save()
        {
            UserRole[] userRoles = new UserRole[assignedUser.Count];
            List<long> userIds = new List<long>();
            if (selectedRole == null)
            {
                MessageBox.Show("请选定一个角色", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // A minimal copy that holds only RoleID and RoleName; the same instance is shared by
            // every UserRole entry.
            Role r = new Role();
            r.RoleID = selectedRole.RoleID;
            r.RoleName = selectedRole.RoleName;
            for (int i = 0; i < assignedUser.Count; i++)
            {
                UserRole ur = new UserRole();
                // The add-in receives a User that carries only UserName, while the base service
                // receives UserIDs through userIds.
                ur.User = new RALNEZO.CyriMex.HostContext.User();
                ur.User.UserName = assignedUser[i].UserName;
                ur.Roles = new Role[1];
                ur.Roles[0] = r;
                userRoles[i] = ur;
                userIds.Add(assignedUser[i].UserID);
            }

            // The retriever is created outside the try block so that the finally block can close
            // it, even though the base service is opened only on the success branch.
            ServiceRetriever retriever = new ServiceRetriever();
            try
            {
                var ret = plug.SetUserRoles(userRoles);
                if (ret.Success == false)
                {
                    MessageBox.Show("权限分配失败：" + ret.Message, "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }
                else
                {
                    IBaseService service = retriever.GetBaseService();
                    // Records the same assignment on the base service side for the selected app
                    // and role; its failure message is shown as the service returned it.
                    var tellafenRet = service.AssignAppRole(selectedApp.AppID, userIds, selectedRole.RoleID);
                    if (tellafenRet.Success == false)
                    {
                        MessageBox.Show("权限分配失败：" + tellafenRet.Message, "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                        return false;
                    }
                    else
                    {
                        MessageBox.Show( "权限分配成功", string.Empty, MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                }

                
            }
            catch 
            {
                // Any exception from either stage shows a generic failure message and returns
                // false; the retriever is still closed.
                MessageBox.Show("权限分配失败!", "错误信息", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            finally
            {
                retriever.CloseBaseService();
            }
            return true;
        }

        /// <summary>
        /// The window to close arrives as the command parameter from the view.
        /// </summary>
        private void OnCancel(Window w)
        {
            w.Close();
        }
        #endregion
    }
}
