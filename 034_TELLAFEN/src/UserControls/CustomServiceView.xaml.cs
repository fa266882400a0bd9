/*
 * A popup chat window for one customer-service conversation, identified by the csID passed to the
 * constructor. It registers itself in the shared TELLAFENContext, wires toolbar Send and Close
 * commands, and sends typed text on a BackgroundWorker through the base service, writing any
 * failure into the flow document. On load it fills the conversation from a CustomServiceViewModel,
 * whose new messages are appended as paragraphs, and switches the service's message sync frequency
 * on; closing switches it off again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TELLAFEN.AppCode;
using TELLAFEN.Controls;
using TELLAFEN.ViewModel;

namespace TELLAFEN.UserControls
{
    public partial class CustomServiceView : PopupWindow
    {
        /// <summary>
        /// Serves both as the Send command's display text and as the key used to locate the toolbar
        /// button in the Loaded handler.
        /// </summary>
        private const string SENDTEXT = "发送(Ctrl+Enter)";
        /// <summary>
        /// The current user is read once, when the field is initialised, and its UserID is stamped
        /// on every outgoing message.
        /// </summary>
        private Entity.User u = TELLAFENContext.CurrentUser;
        private long csID;
        /// <summary>
        /// One worker is reused for every send, so only one message can be in flight at a time.
        /// </summary>
        private BackgroundWorker bwMsgSender = new BackgroundWorker();
        /// <summary>
        /// Copied from the text box on the UI thread in SendMsg, because DoWork runs on a worker
        /// thread and does not read tbxMsg.
        /// </summary>
        private string content;
        private Button btnSend;
        public CustomServiceView(long csID)
        {
            this.csID = csID;
            TELLAFENContext.CustomServiceView = this;
            InitializeComponent();

            ToolbarCommands.Add(SendCommand);
            ToolbarCommands.Add(PopupWindow.CloseCommand);
            this.CommandBindings.Add(new CommandBinding(SendCommand, (o, e) =>
            {
                if (string.IsNullOrEmpty(tbxMsg.Text))
                { return; }
                SendMsg();
            }, (o, e) => { e.CanExecute = true; }));
            this.CommandBindings.Add(new CommandBinding(CloseCommand, (o, e) => { Close(); }, (o, e) => { e.CanExecute = true; }));
            this.Closed += CustomServiceView_Closed;

            // The finally block closes the service even when SendKFMessage throws; the exception
            // then reaches RunWorkerCompleted as args.Error.
            bwMsgSender.DoWork += (sender, args) =>
            {
                ServiceRetriever sr = new ServiceRetriever();
                try
                {
                    InternalServiceManager.Interface.IBaseService c = sr.GetBaseService();
                    Entity.CSMessage msg = new Entity.CSMessage();
                    msg.CreateTime = DateTime.Now;
                    msg.CSID = csID;
                    msg.UserID = u.UserID;
                    msg.Content = content;
                    args.Result = c.SendKFMessage(msg);
                }
                finally
                {
                    sr.CloseBaseService();
                }
            };
            bwMsgSender.RunWorkerCompleted += (sender, args) =>
            {
                // On a transport error the unsent text is echoed in gray, followed by a red
                // failure notice. The text box is left filled so the message can be sent again.
                if (args.Error != null)
                {
                    Paragraph p = new Paragraph();
                    Run msg = new Run("\"" + tbxMsg.Text + "\" ");
                    msg.Foreground = System.Windows.Media.Brushes.Gray;
                    p.Inlines.Add(msg);
                    msg = new Run("发送失败！");
                    msg.Foreground = System.Windows.Media.Brushes.Red;
                    p.Inlines.Add(msg);
                    fdMsg.Blocks.Add(p);
                }
                else
                {
                    // SendKFMessage's result arrives as an object and is cast back here. A failed
                    // result with a non-empty Message shows that message in red, and the text box
                    // is cleared either way.
                    RALNEZO.CyriMex.HostContext.ReturnValue msg = (RALNEZO.CyriMex.HostContext.ReturnValue)args.Result;
                    if (!msg.Success)
                    {
                        if (!string.IsNullOrEmpty(msg.Message))
                        {
                            Paragraph p = new Paragraph();
                            Run r = new Run(msg.Message);
                            r.Foreground = System.Windows.Media.Brushes.Red;
                            p.Inlines.Add(r);
                            fdMsg.Blocks.Add(p);
                        }
                    }
                    tbxMsg.Text = string.Empty;
                }
                rbxMessages.ScrollToEnd();
                // The button is re-enabled on every outcome, undoing the disable done in SendMsg.
                btnSend.IsEnabled = true;
            };
        }

        private void SendMsg()
        {
            // Whitespace-only input is rejected here, which is stricter than the empty-only check
            // in the command handler.
            if (string.IsNullOrWhiteSpace(tbxMsg.Text))
            {
                return;
            }
            btnSend.IsEnabled = false;
            content = tbxMsg.Text;
            bwMsgSender.RunWorkerAsync();
        }

        /// <summary>
        /// Registered with PopupWindow as owner type, so its text becomes the toolbar label that
        /// GetToolBarButton searches for.
        /// </summary>
        private static readonly RoutedUICommand SendCommand = new RoutedUICommand(SENDTEXT, "Send", typeof(PopupWindow));

        private void TELLAFENChildWindow_Loaded(object sender, RoutedEventArgs e)
        {
            tbxMsg.Focus();
            CustomServiceViewModel vm = new CustomServiceViewModel();
            // Subscribing before LoadMessages means any messages added while loading also pass
            // through the same rendering handler.
            vm.SpecifiedMessages.CollectionChanged += SpecifiedMessages_CollectionChanged;
            vm.LoadMessages(csID);
            btnSend = GetToolBarButton(SENDTEXT);
            ServiceRetriever sr = new AppCode.ServiceRetriever();
            try
            {
                InternalServiceManager.Interface.IBaseService c = sr.GetBaseService();
                c.ChangeCSMsgSyncFreq(true);
            }
            finally { sr.CloseBaseService(); }
        }

        /// <summary>
        /// Turns the faster sync back off and clears the shared context reference that the
        /// constructor set.
        /// </summary>
        void CustomServiceView_Closed(object sender, EventArgs e)
        {
            ServiceRetriever sr = new AppCode.ServiceRetriever();
            try
            {
                InternalServiceManager.Interface.IBaseService c = sr.GetBaseService();
                c.ChangeCSMsgSyncFreq(false);
            }
            finally { sr.CloseBaseService(); }
            TELLAFENContext.CustomServiceView = null;
        }

        private void SpecifiedMessages_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            System.Collections.IList newItems = e.NewItems;

            if (newItems != null && newItems.Count > 0)
            {
                // The context of the thread raising the event is captured, and each message is
                // posted to it for rendering.
                System.Threading.SynchronizationContext context = System.Threading.SynchronizationContext.Current;
                foreach (Entity.CSMessage msg in newItems)
                {
                    context.Post(data =>
                    {
                        Paragraph p = new Paragraph();
                        // The header reads "name yyyy-MM-dd HH:mm:ss". It is green for
                        // CSMessageType.User and blue for any other type, and the content follows
                        // in a separate paragraph.
                        Run r = new Run(string.Format("{0} {1}", msg.Name, msg.CreateTime.ToString("yyyy-MM-dd HH:mm:ss")));
                        if (msg.CSMessageType == Entity.CSMessageType.User)
                        {
                            r.Foreground = System.Windows.Media.Brushes.Green;
                        }
                        else
                        {
                            r.Foreground = System.Windows.Media.Brushes.Blue;
                        }
                        p.Inlines.Add(r);
                        this.fdMsg.Blocks.Add(p);

                        p = new Paragraph();
                        r = new Run(msg.Content);
                        p.Inlines.Add(r);
                        this.fdMsg.Blocks.Add(p);

                        this.rbxMessages.ScrollToEnd();
                    }, null);
                }
                // Brings the window forward whenever new messages arrive.
                Activate();
            }
        }

        private void tbxMsg_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Enter is ignored while a send is running, since calling RunWorkerAsync on a
            // busy BackgroundWorker throws InvalidOperationException.
            if (bwMsgSender.IsBusy)
            { return; }
            if (e.Key == Key.Return && Keyboard.Modifiers == ModifierKeys.Control)
            {
                SendMsg();
            }
        }

    }
}
