/*
 * Popup window that displays an error summary and its detail text, with a button that switches the
 * detail panel between visible and collapsed and relabels itself to match.
 */
using System.Windows;
using System.Windows.Controls;
using TELLAFEN.AppCode;
using TELLAFEN.Controls;

namespace TELLAFEN
{
    /// <summary> 
    /// ExceptionForm.xaml 的交互逻辑
    /// </summary> 
    public partial class ExceptionForm:PopupWindow
    {
        string summary;
        string content;        
        /// <summary>
        /// Starts false, so the first toggle click makes the detail panel visible and sets the
        /// button text to the "hide" label.
        /// </summary>
        bool isDetail = false;
        
        public ExceptionForm(string summary, string content) {
            InitializeComponent();
            this.summary = summary;
            this.content = content;

            this.tbSummary.Text = summary;
            this.tbContent.Text = content;
        }


        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void BtnToggleDetail_Click(object sender, RoutedEventArgs e)
        {
            // Each click flips the flag, the panel visibility and the button label together,
            // keeping the three in step.
            if(isDetail) {
                this.exceptionContainer.Visibility = Visibility.Collapsed;
                this.isDetail = false;
                this.btnToggleDetail.Content = "显示详情";
            }
            else {
                this.exceptionContainer.Visibility = Visibility.Visible;
                this.isDetail = true;
                this.btnToggleDetail.Content = "隐藏详情";
            }
        }
    }
}
