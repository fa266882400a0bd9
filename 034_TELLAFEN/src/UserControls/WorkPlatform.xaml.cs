/*
 * Fills two text boxes with the QYH and QYMC values of the shared context's QYXX once the control
 * is loaded.
 */
using System.Windows;
using System.Windows.Controls;

namespace TELLAFEN.UserControls
{
    /// <summary>
    /// WorkPlatform.xaml 的交互逻辑
    /// </summary>
    public partial class WorkPlatform : UserControl
    {
        public WorkPlatform()
        {
            InitializeComponent();
            this.Loaded += WorkPlatform_Loaded;
        }

        void WorkPlatform_Loaded(object sender, RoutedEventArgs e)
        {
            var qyxx = TELLAFEN.AppCode.TELLAFENContext.QYXX;
            // With no QYXX set, both boxes keep whatever text they already held.
            if (qyxx!=null)
            {
                tbxCorpCode.Text = qyxx.QYH;
                tbxCorpName.Text = qyxx.QYMC;
            }
        }
    }
}
