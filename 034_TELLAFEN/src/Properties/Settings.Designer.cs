namespace TELLAFEN.Properties {
    
    
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
    }
}

namespace TELLAFEN.UserControls {
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Web;
    using System.Linq;
    using System.Xml;
    using System.Text;
    
    
    /// <summary>
    /// SearchArea
    /// </summary>
    public partial class SearchArea : System.Windows.Controls.UserControl {
        public SearchArea()
        {
            InitializeComponent();
        }
        private void Search() {
            string type = "0";
            if (string.IsNullOrEmpty(seachTextBox.Text))
                return;

            if (rbZCSS1.IsChecked == true)
                type = "1";
            else if(rbZCSS2.IsChecked==true)
                type="5";
            else if(rbZCSS3.IsChecked==true)
                type="9";

            string url = string.Format("http://search.taxportal.example/index.php/Index/doSearch/?type={0}&keyword={1}&areacode=550100&t={2}&clientid={3}",
                 type,
                 HttpUtility.UrlEncode(seachTextBox.Text),
                 System.DateTime.Now.Ticks,
                 TELLAFEN.AppCode.TELLAFENContext.CurrentUser.UserID);
            try
            {
                System.Diagnostics.Process.Start(url);
            }
            catch { }  
        }
        private void TbxSearch_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Search();
            }
        }

        // 全选
        private void tbxSearch_GotFocus(object sender, RoutedEventArgs e)
        {
            seachTextBox.SelectAll();
        }
        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            Search();
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        private void Image_MouseMove(object sender, MouseEventArgs e)
        {
        }
    }

    /// <summary>
    /// NoticeWindow
    /// </summary>
    public partial class NoticeWindow : TELLAFEN.Controls.PopupWindow {
        private long id;
        private Entity.Infomation info;
        public NoticeWindow(long id)
        {
            this.id = id;
            this.InitializeComponent();
            this.ToolbarCommands.Add(CloseCommand);
            this.CommandBindings.Add(new CommandBinding(CloseCommand, (o, e) => this.Close(), (o, e) => e.CanExecute = true));
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            TELLAFEN.AppCode.ServiceRetriever serviceRetriever = new TELLAFEN.AppCode.ServiceRetriever();
            try
            {
                InternalServiceManager.Interface.IBaseService baseService = serviceRetriever.GetBaseService();

                info = baseService.GetInfo(this.id);

                this.DataContext = info;

                baseService.SetInfoRead(this.id, 'Y');
            }
            finally
            {
                serviceRetriever.CloseBaseService();
            }
            if(info.Type==1)
                this.Title="公告";
            else 
                this.Title="通知";

            StringBuilder sb = new StringBuilder();
            sb.Append(@"<html><head><meta http-equiv=""Content-Type"" content=""text/html; charset=utf-8"" /><style type=""text/css"">body{font-size:13px;margin:0 auto;padding:5px;overflow:auto;zoom:1}.table{border-collapse:collapse;border:0;width:100%;margin-top:100px;font-size:12px;}.table .mc{color: #787878}.table a:link{font-size:12px;text-decoration:none;}.table td{line-height:20px;}</style></head><body>");

            sb.Append(info.Body);
            if (!string.IsNullOrEmpty(info.Attachments))
            {
                XmlDocument xdoc = new XmlDocument();
                try
                {
                    xdoc.LoadXml(info.Attachments);
                    XmlNodeList nodes = xdoc.SelectNodes("/FJLBS/item");
                    if (nodes != null && nodes.Count > 0)
                    {
                        sb.Append("<table class=\"table\">");
                        sb.Append("<tr><td class=\"mc\">附件下载：</td></tr>");
                        string strFjmc,strLink;
                        foreach(XmlNode zNode in nodes)
                        {
                            strFjmc=string.Empty;
                            strLink=string.Empty;
                            if(zNode["FJMC"]!=null)
                            {
                                strFjmc=zNode["FJMC"].InnerText;
                            }
                            if(string.IsNullOrEmpty(strFjmc))
                                continue;
                            if(zNode["LINK"]!=null)
                            {
                                strLink=zNode["LINK"].InnerText;
                            }
                            if(string.IsNullOrEmpty(strLink))
                                continue;
                            sb.AppendFormat("<tr><td><a href=\"{0}\" target=\"_blank\">{1}</a></td></tr>",HttpUtility.HtmlAttributeEncode(strLink),HttpUtility.HtmlEncode(strFjmc));
                        }
                        sb.Append("</table>");
                    }
                }
                catch{}
            }
            sb.Append(@"</body></html>");
            
            wbBody.NavigateToString(sb.ToString());
        }
    }
}
