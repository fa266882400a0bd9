/*
 * Builds the design surface's root control, either empty or from an XML list of child controls,
 * and turns the current children back into that same XML. PerformLoad fills the host and keeps it
 * in a field, and GetCode reads the host's root afterward, so it returns controls only once a load
 * has run. Text from GetCode can be passed to the string constructor to recreate the layout.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 票证模版设计器的加载器：新建时创建指定类型的根组件，或从保存的代码(XML)还原自定义控件；
    /// GetCode 把当前根组件上的控件写成代码保存
    /// </summary>
    public class BasicHostLoader : BasicDesignerLoader
    {
        private Type rootType;
        private string code;
        /// <summary>
        /// Set in PerformLoad. Until the designer loads it stays null, and GetCode then returns
        /// only an empty controls element.
        /// </summary>
        private IDesignerLoaderHost host;

        public BasicHostLoader(Type rootType)
        {
            this.rootType = rootType;
        }

        /// <summary>
        /// With saved code the root is always a UserControl, whatever root type the code was
        /// designed on.
        /// </summary>
        public BasicHostLoader(string code)
        {
            this.rootType = typeof(UserControl);
            this.code = code;
        }

        protected override void PerformLoad(IDesignerSerializationManager serializationManager)
        {
            host = LoaderHost;
            // The first component the host creates becomes its root component, which is the
            // control that GetCode reads later.
            Control root = (Control)host.CreateComponent(rootType);
            if (string.IsNullOrEmpty(code))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(code);
            foreach (XmlElement item in doc.DocumentElement.ChildNodes)
            {
                // Type names are looked up only in the Windows Forms assembly, so a control type
                // from any other assembly is skipped instead of failing the load.
                Type type = typeof(Control).Assembly.GetType(item.GetAttribute("type"));
                if (type == null)
                {
                    continue;
                }
                Control ctr = (Control)host.CreateComponent(type, item.GetAttribute("name"));
                ctr.Text = item.GetAttribute("text");
                // A missing or non-numeric attribute becomes 0 through Int; for example, a node
                // without width gives a zero-width control.
                ctr.Bounds = new Rectangle(Int(item, "x"), Int(item, "y"), Int(item, "width"), Int(item, "height"));
                root.Controls.Add(ctr);
            }
        }

        /// <summary>
        /// Nothing is written back on flush; saving goes through GetCode instead.
        /// </summary>
        protected override void PerformFlush(IDesignerSerializationManager serializationManager)
        {
        }

        private static int Int(XmlElement item, string name)
        {
            int value;
            int.TryParse(item.GetAttribute(name), out value);
            return value;
        }

        /// <summary>
        /// 当前设计内容的代码
        /// </summary>
        public string GetCode()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootNode = doc.CreateElement("controls");
            doc.AppendChild(rootNode);
            if (host != null && host.RootComponent is Control)
            {
                // Only direct children of the root are written, so controls nested inside them are
                // not saved.
                foreach (Control ctr in ((Control)host.RootComponent).Controls)
                {
                    XmlElement item = doc.CreateElement("control");
                    item.SetAttribute("type", ctr.GetType().FullName);
                    item.SetAttribute("name", ctr.Name);
                    item.SetAttribute("text", ctr.Text);
                    item.SetAttribute("x", ctr.Left.ToString(CultureInfo.InvariantCulture));
                    item.SetAttribute("y", ctr.Top.ToString(CultureInfo.InvariantCulture));
                    item.SetAttribute("width", ctr.Width.ToString(CultureInfo.InvariantCulture));
                    item.SetAttribute("height", ctr.Height.ToString(CultureInfo.InvariantCulture));
                    rootNode.AppendChild(item);
                }
            }
            return doc.OuterXml;
        }
    }
}
