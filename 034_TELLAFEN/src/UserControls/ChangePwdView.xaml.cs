/*
 * A popup that either changes the signed-in user's own password or resets another user's password,
 * chosen by comparing the target user du with the context's current user. The constructor
 * registers Save and Close commands, then fixes du and adjusts the labels. Save checks the three
 * password boxes in order, stops at the first problem and shows it in tbErrMsg. It then calls the
 * service and closes the window on success, or shows the returned message on failure.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

using TELLAFEN.Controls;
using TELLAFEN.ViewModel;

using Entity;

namespace TELLAFEN.UserControls
{
    public partial class ChangePwdView : PopupWindow
    {
        /// <summary>
        /// Whose password is changed or reset; it is set at the end of the constructor and read by
        /// the Save handler.
        /// </summary>
        private Entity.User du;

        public ChangePwdView() : this(null) { }

        public ChangePwdView(Entity.User user)
        {
            InitializeComponent();

            this.ToolbarCommands.Add(SaveCommand);
            this.ToolbarCommands.Add(CloseCommand);

            // The handler reads du only when Save runs, so registering it before du is assigned
            // works, because du is set before the constructor returns.
            this.CommandBindings.Add(new CommandBinding(PopupWindow.SaveCommand,
                (o, e) => 
                {
                    if (string.IsNullOrEmpty(pbOldPwd.Password))
                    {
                        tbErrMsg.Text = "旧密码不能为空";
                        return;
                    }

                    if (string.IsNullOrEmpty(pbNewPwd.Password))
                    {
                        tbErrMsg.Text = "新密码不能为空";
                        return;
                    }

                    if (pbNewPwd.Password != pbConfirmPwd.Password)
                    {
                        tbErrMsg.Text = "新密码和确认密码不相符";
                        return;
                    }

                    // The base service is released in the finally block even if a service call
                    // throws.
                    AppCode.ServiceRetriever retriever = new AppCode.ServiceRetriever();
                    try
                    {
                        RALNEZO.CyriMex.HostContext.ReturnValue rv = null;
                        InternalServiceManager.Interface.IBaseService svc = retriever.GetBaseService();
                        Entity.User current = AppCode.TELLAFENContext.CurrentUser;

                        // If the ids match, this is the user's own change, including when a user
                        // object for the current user was passed in; otherwise the current user
                        // resets someone else.
                        if (current.UserID == du.UserID)
                        {
                            rv = svc.ChangePassword(du.UserID, pbOldPwd.Password, pbNewPwd.Password);
                            if (rv.Success)
                            {
                                // Keeps the cached current user's password in step with the
                                // server, so later code that reads the context sees the new value.
                                current.Password = pbNewPwd.Password;
                                AppCode.TELLAFENContext.CurrentUser = current;
                                MessageBox.Show("密码修改成功！", "提示信息",MessageBoxButton.OK,MessageBoxImage.Asterisk);
                                this.Close();
                            }
                            else
                            {
                                tbErrMsg.Text = rv.Message;
                            }
                        }
                        else
                        {
                            //重置密码
                            rv = svc.ResetPassword(current.UserID, pbOldPwd.Password, du.UserID, pbNewPwd.Password);
                            if (rv.Success)
                            {
                                MessageBox.Show(du.UserName + "的密码重置成功！", "提示信息", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                this.Close();
                            }
                            else
                            {
                                tbErrMsg.Text = rv.Message;
                            }
                        }
                    }
                    finally
                    {
                        retriever.CloseBaseService();
                    }
                },
                (o, e) => { e.CanExecute = true; }));

            this.CommandBindings.Add(new CommandBinding(PopupWindow.CloseCommand, 
                (o, e) => { 
                    this.Close(); 
                },
                (o, e) => { e.CanExecute = true; }));

            // A null user means the current user changes their own password.
            if (user == null)
            {
                //修改自己的密码
                du = AppCode.TELLAFENContext.CurrentUser;
            }
            else
            {
                //重置其他人的密码
                du = user;

                // The label and title are changed only for a real reset; passing the current user
                // keeps the own-password wording.
                if (AppCode.TELLAFENContext.CurrentUser.UserID != user.UserID)
                {
                    this.lblOldPwd.Content = "您的密码：";
                    this.Title = "重置" + user.UserName + "的密码";
                }
            }
            this.lblUserName.Content =  du.UserName;
        }

        private void PopupWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.pbOldPwd.Focus();
        }
    }
}
