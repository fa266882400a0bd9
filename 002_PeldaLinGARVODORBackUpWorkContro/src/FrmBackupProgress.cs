/*
 * Borderless, centered form that only shows a fixed "backing up, please wait" label, with no logic
 * of its own.
 */
using System.Windows.Forms;
namespace PeldaLin.GARVODOR.BackUpWorkControl
{
    public partial class FrmBackupProgress : Form
    {  
        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmBackupProgress()
        {
            InitializeComponent();
        }
    }
}
