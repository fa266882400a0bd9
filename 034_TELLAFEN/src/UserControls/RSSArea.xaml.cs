/*
 * A user control that creates an InformationViewModel and loads its information before setting it
 * as DataContext, so the bindings start with loaded data.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using TELLAFEN.ViewModel;

namespace TELLAFEN.UserControls
{
    /// <summary>
    /// 业务RSS区
    /// </summary>
    public partial class RSSArea : UserControl
    {
        public RSSArea()
        {
            InitializeComponent();

            InformationViewModel viewModel = new ViewModel.InformationViewModel();
            viewModel.LoadInfos();
            this.DataContext = viewModel;
        }
    }
}
