/*
 * Manages user accounts. On load lvUser is filled from GetUserList, and selecting a row copies
 * that user into the edit boxes. The Save command either registers a new user or updates the
 * selected one, then reloads the list and reselects the saved user. The isNew field carries the
 * mode between the handlers: AddNew sets it, while a row selection or a successful registration
 * clears it. Delete refuses role "00" and the logged-in user, asks for confirmation, calls the
 * service and puts the form back into new-user mode. Each service use opens a ServiceRetriever
 * base service and closes it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELLAFEN.Controls;
using TELLAFEN.AppCode;
using Entity;
using InternalServiceManager.Interface;
using ReturnValue = RALNEZO.CyriMex.HostContext.ReturnValue;

namespace TELLAFEN.UserControls
{
    /// <summary>
    /// UserManageWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserManageWindow : PopupWindow
    {
        /// <summary>
        /// True while the form is entering a new user, with the user name and password boxes
        /// enabled; false while it is editing the selected user. It starts true, so Save on a
        /// freshly opened window registers.
        /// </summary>
        private bool isNew = true;
        public UserManageWindow()
        {
            InitializeComponent();
            //加入保存、关闭的命令
            this.ToolbarCommands.Add(PopupWindow.SaveCommand);
            this.ToolbarCommands.Add(PopupWindow.CloseCommand);

            // Save first requires a user name and a real name, putting the problem in tbErrMsg and
            // focusing that box. The record built below copies QYH from
            // TELLAFENContext.CurrentUser, so a user must be logged in before saving.
            this.CommandBindings.Add(new CommandBinding(PopupWindow.SaveCommand,
                                                        (o, e) =>
                                                        {
                                                            if (string.IsNullOrEmpty(this.tbxUserName.Text) || this.tbxUserName.Text.Trim().Length == 0)
                                                            {
                                                                tbErrMsg.Text = "用户名不能为空！";
                                                                tbxUserName.Focus();
                                                                return;
                                                            }
                                                            else if (string.IsNullOrEmpty(this.tbxRealName.Text) || this.tbxRealName.Text.Trim().Length == 0)
                                                            {
                                                                tbErrMsg.Text = "姓名不能为空！";
                                                                tbxRealName.Focus();
                                                                return;
                                                            }
                                                            User currUser = TELLAFENContext.CurrentUser;

                                                            ServiceRetriever sr = new ServiceRetriever();
                                                            try
                                                            {
                                                                IBaseService bs = sr.GetBaseService();
                                                                // Email and CellPhone are sent as typed, even when
                                                                // blank. Only the names are validated, plus the
                                                                // passwords for a new user.
                                                                User user = new User()
                                                                {
                                                                    UserName = this.tbxUserName.Text,
                                                                    RealName = this.tbxRealName.Text,
                                                                    Email = this.tbxEmail.Text,
                                                                    CellPhone = this.tbxCellPhone.Text,
                                                                    QYH = currUser.QYH//同一账套中的用户企业号相同。
                                                                };
                                                                if (isNew)//新增
                                                                {
                                                                    // Passwords are read only in new mode. In edit mode
                                                                    // the password boxes are disabled and the record
                                                                    // goes out without a password.
                                                                    user.Password = this.tbxPassword.Password;
                                                                    if (string.IsNullOrEmpty(user.Password))
                                                                    {
                                                                        tbErrMsg.Text = "密码不能为空！";
                                                                        tbxPassword.Focus();
                                                                        return;
                                                                    }
                                                                    if (user.Password != this.tbxConfirmPassword.Password)
                                                                    {
                                                                        tbErrMsg.Text = "密码和确认密码不匹配！";
                                                                        tbxConfirmPassword.Focus();
                                                                        return;
                                                                    }
                                                                    // RegistUser receives the logged-in user's UserID
                                                                    // together with the new record.
                                                                    ReturnValue retValue = bs.RegistUser(user, currUser.UserID);
                                                                    if (retValue.Success)
                                                                    {
                                                                        // After a successful registration the identity
                                                                        // fields are locked and cleared, and isNew becomes
                                                                        // false. Pressing Save again therefore updates
                                                                        // instead of registering, which needs the new user
                                                                        // to be selected; the reload below does that.
                                                                        this.tbxUserName.IsEnabled = false;
                                                                        this.tbxPassword.IsEnabled = false;
                                                                        this.tbxConfirmPassword.IsEnabled = false;
                                                                        this.tbxPassword.Password = string.Empty;
                                                                        this.tbxConfirmPassword.Password = string.Empty;

                                                                        isNew = false;
                                                                    }
                                                                    else
                                                                    {
                                                                        sr.CloseBaseService();
                                                                        // On failure the service message goes to tbErrMsg,
                                                                        // and the typed input stays for correction.
                                                                        tbErrMsg.Text = retValue.Message;
                                                                        return;
                                                                    }
                                                                }
                                                                else//更新
                                                                {
                                                                    // An update targets the list's selected user and
                                                                    // takes its UserID. The user name box is disabled in
                                                                    // this mode, so it still holds that user's name.
                                                                    User currEditUser = this.lvUser.SelectedValue as User;
                                                                    if (currEditUser == null)
                                                                    {
                                                                        sr.CloseBaseService();
                                                                        MessageBox.Show("请选中一个用户！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                                                                        return;
                                                                    }
                                                                    user.UserID = currEditUser.UserID;
                                                                    bs.UpdateUser(user);

                                                                    // When the edited user is the logged-in one, the
                                                                    // shared CurrentUser object is changed in place, so
                                                                    // anything reading TELLAFENContext sees the new
                                                                    // name, email and phone.
                                                                    if (currUser.UserID == user.UserID)//更改了自己个人信息，需要更改全局中的用户信息
                                                                    {
                                                                        currUser.RealName = user.RealName;
                                                                        currUser.Email = user.Email;
                                                                        currUser.CellPhone = user.CellPhone;
                                                                    }
                                                                }

                                                                // The reloaded list holds new objects, so the saved
                                                                // user is found again by UserName. When a match is
                                                                // found, setting SelectedValue raises
                                                                // SelectionChanged, which refills the boxes and sets
                                                                // isNew to false.
                                                                List<User> users = bs.GetUserList();
                                                                this.lvUser.ItemsSource = users;
                                                                User editUser = users.Find(u => u.UserName == user.UserName);
                                                                this.lvUser.SelectedValue = editUser;
                                                                MessageBox.Show("保存成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                                                            }
                                                            finally
                                                            {
                                                                sr.CloseBaseService();
                                                            }
                                                        },
                                                        (o, e) =>
                                                        {
                                                            // Save is always enabled; all checks happen inside
                                                            // the executed handler.
                                                            e.CanExecute = true;
                                                        })
             );
            this.CommandBindings.Add(new CommandBinding(PopupWindow.CloseCommand,
                                                        (o, e) =>
                                                        {
                                                            this.Close();
                                                        },
                                                        (o, e) =>
                                                        {
                                                            e.CanExecute = true;
                                                        })
             );
        }

        /// <summary>
        /// Puts the form back into new-user mode: it clears every box, re-enables user name and
        /// password entry, and sets isNew. The list selection is left as it is, so the next Save
        /// registers rather than updates.
        /// </summary>
        private void AddNew()//增加初始化
        {
            this.tbxUserName.Text = string.Empty;
            this.tbxRealName.Text = string.Empty;
            this.tbxEmail.Text = string.Empty;
            this.tbxCellPhone.Text = string.Empty;
            this.tbxPassword.Password = string.Empty;
            this.tbxConfirmPassword.Password = string.Empty;
            this.tbxUserName.IsEnabled = true;
            this.tbxPassword.IsEnabled = true;
            this.tbxConfirmPassword.IsEnabled = true;
            this.tbxUserName.Focus();
            isNew = true;
        }

        /// <summary>
        /// Fills the list once when the window opens. Nothing is selected yet, so isNew stays true
        /// until a row is picked.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                this.lvUser.ItemsSource = bs.GetUserList();
            }
            finally
            {
                sr.CloseBaseService();
            }
        }

        private void lvUser_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Old error text is cleared on every selection change, including a change to no
            // selection.
            tbErrMsg.Text = string.Empty;
            User user = (sender as ListView).SelectedValue as User;
            // An empty selection, such as after a reload with no match, leaves the boxes and the
            // mode unchanged.
            if (user == null)
            {
                return;
            }
            this.tbxUserName.Text = user.UserName;
            this.tbxRealName.Text = user.RealName;
            this.tbxEmail.Text = user.Email;
            this.tbxCellPhone.Text = user.CellPhone;

            // In edit mode the user name and both password boxes are locked. Anything already in
            // the password boxes stays there, but Save ignores it while isNew is false.
            this.tbxUserName.IsEnabled = false;
            this.tbxPassword.IsEnabled = false;
            this.tbxConfirmPassword.IsEnabled = false;
            this.tbxRealName.Focus();
            isNew = false;
        }

        private void BtnAddNew_Click(object sender, RoutedEventArgs e)
        {
            AddNew();
        }

        private void BtnDel_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in order: something is selected, it is not role "00", it is not the
            // logged-in user, and the user confirms. Any check that fails returns before the
            // service is opened.
            User user = lvUser.SelectedValue as User;
            if (user == null)
            {
                MessageBox.Show("请选中一个用户！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (user.RoleID == "00")
            {
                MessageBox.Show("不能删除管理员！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (TELLAFENContext.CurrentUser.UserID == user.UserID)
            {
                MessageBox.Show("不能删除当前用户！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            if (MessageBox.Show(string.Format("确定要删除{0}吗？",user.UserName), "提示信息", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
            {
                return;
            }
            ServiceRetriever sr = new ServiceRetriever();
            try
            {
                IBaseService bs = sr.GetBaseService();
                ReturnValue retValue = bs.DeleteUser(user.UserID);
                // A failed delete shows the service message and returns. The finally block still
                // closes the service, and the form keeps showing the selected user.
                if (!retValue.Success)
                {
                    MessageBox.Show("用户删除失败：" + retValue.Message, "提示信息", MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
                List<User> users = bs.GetUserList();
                this.lvUser.ItemsSource = users;
            }
            finally
            {
                sr.CloseBaseService();
            }
            // After the reload the deleted row is gone, so the form is reset to new-user mode
            // instead of still showing that user's details.
            AddNew();
            MessageBox.Show("删除成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void BtnChangePwd_Click(object sender, RoutedEventArgs e)
        {
            // Only a selection is required. ChangePwdView receives the selected User and runs as a
            // modal dialog owned by this window.
            User user = lvUser.SelectedValue as User;
            if (user == null)
            {
                MessageBox.Show("请选中一个用户！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            ChangePwdView cpv = new ChangePwdView(user);
            cpv.Owner = this;
            cpv.ShowDialog();
        }
    }
}
