/*
 * Shows an owner-drawn list of design tools for a Windows Forms design surface and serves as that
 * surface's IToolboxService. The constructor fills the list with a pointer row at index 0, then
 * one ToolboxItem per tbItems entry, each tagged with a "MyName" property. Mouse and key handlers
 * keep selectedIndex in step with the list and repaint the old and new rows. On a double click or
 * Enter they hand the current item to the root designer's IToolboxUser.ToolPicked; a single click
 * starts a copy drag carrying a DataObject. The designer reads the choice through
 * GetSelectedToolboxItem and resets it with SelectedToolboxItemUsed, and most other service
 * members do nothing or return null or false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace PeldaLin.IEDP.FPManagement
{
    public class FPDesignerToolBox : System.Windows.Forms.UserControl, IToolboxService
    {
        /// <summary>
        /// Disposed with the control only when set; InitializeComponent creates no components, so
        /// it stays null here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Row index of the current tool, kept apart from ListBox.SelectedIndex because
        /// list_DrawItem highlights by this value; row 0 is the pointer, which
        /// GetSelectedToolboxItem reports as no tool.
        /// </summary>
        private int selectedIndex = 0;

        private System.Windows.Forms.ListBox toolbox;

        private IDesignerHost m_designerHost = null;

        /// <summary>
        /// Tools to offer, filled by InitializeToolbox; because the pointer row comes first, list
        /// row i shows tbItems[i-1].
        /// </summary>
        private List<MyToolBoxItem> tbItems = new List<MyToolBoxItem>();

      
        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.toolbox = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // toolbox
            // 
            this.toolbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolbox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.toolbox.FormattingEnabled = true;
            this.toolbox.ItemHeight = 22;
            this.toolbox.Location = new System.Drawing.Point(0, 0);
            this.toolbox.Name = "toolbox";
            this.toolbox.Size = new System.Drawing.Size(109, 71);
            this.toolbox.TabIndex = 0;
            this.toolbox.SizeChanged += new System.EventHandler(this.toolbox_SizeChanged);
            // 
            // FPDesignerToolBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.toolbox);
            this.Name = "FPDesignerToolBox";
            this.Size = new System.Drawing.Size(109, 71);
            this.ResumeLayout(false);

        }

        #endregion

        public FPDesignerToolBox()
        {
            // 该调用是 Windows 窗体设计器所必需的。
            InitializeComponent();
            // Must follow InitializeComponent, since it fills the toolbox ListBox that
            // InitializeComponent creates.
            InitializeToolbox();
           
        }

        /// <summary>
        /// 初始化工具箱每一项
        /// </summary>
        private void InitializeToolbox()
        {
            // One Label tool with an empty name, then five TextBox tools whose names end up in
            // each item's "MyName" property.
            tbItems.Add(new MyToolBoxItem(typeof(Label), string.Empty, "标签"));
            tbItems.Add(new MyToolBoxItem(typeof(TextBox), "ZDYXM_1", "自定义项1"));
            tbItems.Add(new MyToolBoxItem(typeof(TextBox), "ZDYXM_2", "自定义项2"));
            tbItems.Add(new MyToolBoxItem(typeof(TextBox), "ZDYXM_3", "自定义项3"));
            tbItems.Add(new MyToolBoxItem(typeof(TextBox), "ZDYXM_4", "自定义项4"));
            tbItems.Add(new MyToolBoxItem(typeof(TextBox), "ZDYXM_5", "自定义项5"));

            toolbox.SuspendLayout();

            // Clearing first leaves exactly seven rows: the pointer plus the six tbItems entries.
            toolbox.Items.Clear();
            // Starter
            ToolboxItem item = new ToolboxItem();
            // The pointer row has no component type and a blank 16x16 image;
            // GetSelectedToolboxItem recognises it by this display name, so both strings must stay
            // equal.
            item.DisplayName = "指针";
            item.Bitmap = new Bitmap(16, 16);
            toolbox.Items.Add(item);

            foreach (MyToolBoxItem tbItem in tbItems)
            {
                Type type = tbItem.Type;
                ToolboxItem toolItem = new ToolboxItem(tbItem.Type);
                // Reads the type's ToolboxBitmapAttribute through TypeDescriptor to reuse the
                // standard Windows Forms toolbox icon for that control.
                ToolboxBitmapAttribute attribute = TypeDescriptor.GetAttributes(type)[typeof(ToolboxBitmapAttribute)]
                                                      as ToolboxBitmapAttribute;
                if (attribute != null)
                {
                    toolItem.Bitmap = (Bitmap)attribute.GetImage(type);
                }
                // Without a toolbox image (Mono has none) the row gets a blank one like the pointer's,
                // since list_DrawItem draws nothing for a row whose Bitmap is null.
                if (toolItem.Bitmap == null)
                {
                    toolItem.Bitmap = new Bitmap(16, 16);
                }
                toolItem.DisplayName = tbItem.DisplayName;
                // Carries the tbItems name in the item's Properties bag so code that receives the
                // item can read it back; the Label tool carries an empty string.
                toolItem.Properties.Add("MyName",tbItem.Name);

                toolbox.Items.Add(toolItem);
            }

            toolbox.ResumeLayout();
     
            // InitializeToolbox runs only from the constructor, so each handler is attached once.
            AddEventHandlers();
        }

        /// <summary>
        /// Host whose root designer receives picked tools; list_MouseDown asks it for IDesignerHost
        /// as a service, while list_KeyDown and DeserializeToolboxItem use it directly.
        /// </summary>
        public IDesignerHost DesignerHost
        {
            get { return m_designerHost; }
            set { m_designerHost = value;}
        }

        private void AddEventHandlers()
        {
            toolbox.KeyDown += new KeyEventHandler(list_KeyDown);
            toolbox.MouseDown += new MouseEventHandler(list_MouseDown);
            toolbox.DrawItem += new DrawItemEventHandler(list_DrawItem);

           
        }


        /// <summary>
        /// Paints one 22 px row (DrawMode.OwnerDrawFixed): a LightSlateGray fill when the row is
        /// selectedIndex, the item's bitmap 20 px in from the left and vertically centred, then the
        /// display name to its right. Any exception is swallowed, so one bad row does not stop the
        /// list from painting.
        /// </summary>
        private void list_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                ListBox list = sender as ListBox;
                if (list == null) return;
                // The highlight follows selectedIndex rather than e.State, so any code that
                // changes selectedIndex must invalidate both the old and the new row.
                if (selectedIndex == e.Index)
                {
                    e.Graphics.FillRectangle(Brushes.LightSlateGray, e.Bounds);
                }

                ToolboxItem item = list.Items[e.Index] as ToolboxItem;

                // Example: a 22 px row at Y=44 with a 16x16 bitmap gives an image rectangle at
                // (20, 44+11-8=47) of size 16x16.
                Rectangle rc = new Rectangle(e.Bounds.Location.X + 20,
                    e.Bounds.Location.Y + e.Bounds.Height / 2 - item.Bitmap.Height / 2,
                    item.Bitmap.Width,
                    item.Bitmap.Height);

                // Text starts at X + image width + 30, which is 46 px for a 16 px image and leaves
                // a 10 px gap after the icon ends at 36.
                Rectangle txTRC = new Rectangle(e.Bounds.Location.X + rc.Width + 30,
                    e.Bounds.Location.Y,
                    e.Bounds.Width - rc.Width,
                    e.Bounds.Height);

                StringFormat fm = new StringFormat();
                fm.LineAlignment = StringAlignment.Center;
                fm.Alignment = StringAlignment.Near;

                e.Graphics.DrawImage(item.Bitmap, rc);
                e.Graphics.DrawString(item.DisplayName, new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World), Brushes.Black, txTRC, fm);
            }
            catch (Exception ex)
            {   
                ex.ToString();
            }
        }

        /// <summary>
        /// Makes the row under the pointer current and repaints it. On any row but the pointer, a
        /// double click picks the tool at once and a single click starts a drag.
        /// </summary>
        private void list_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {

                ListBox list = sender as ListBox;

                // Starts as row 0's rectangle and becomes the previous current row's rectangle
                // when that index is valid, so the old highlight can be erased after selectedIndex
                // moves.
                Rectangle rc = list.GetItemRectangle(0);

                try
                {
                    rc = list.GetItemRectangle(selectedIndex);
                }
                catch(Exception ex)
                {
                    ex.ToString();
                }
                

                int index = list.IndexFromPoint(e.X, e.Y);
                // A click below the last row hits no item and leaves the selection as it was.
                if (index == ListBox.NoMatches) return;
                selectedIndex = index;
                list.SelectedIndex = selectedIndex;
                list.Invalidate(rc);
                list.Invalidate(list.GetItemRectangle(selectedIndex));
                if (selectedIndex != 0)
                {
                    if (e.Clicks == 2)
                    {
                        // Goes through the host's service lookup to the root component's designer;
                        // only a designer implementing IToolboxUser receives the item.
                        IDesignerHost host = (IDesignerHost)DesignerHost.GetService(typeof(IDesignerHost));
                        IToolboxUser user = host.GetDesigner(host.RootComponent) as IToolboxUser;
                        if (user != null)
                        {
                            user.ToolPicked((ToolboxItem)list.Items[selectedIndex]);
                        }
                    }
                    else if (e.Clicks < 2)
                    {
                        // Packs the item with SerializeToolboxItem into a DataObject; DoDragDrop
                        // blocks until the drag ends, and a drop target can unpack the item with
                        // DeserializeToolboxItem. Drag errors are shown in a message box.
                        ToolboxItem item = list.Items[selectedIndex] as ToolboxItem;

                        IToolboxService tbService = this as IToolboxService;
                        DataObject dataObj = tbService.SerializeToolboxItem(item) as DataObject;

                        try
                        {
                            list.DoDragDrop(dataObj, DragDropEffects.Copy);

                        }
                        catch (Exception ex1)
                        {
                            MessageBox.Show(ex1.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ex.ToString();
            }
        }

        /// <summary>
        /// Up and Down move selectedIndex one row, staying within 0..Count-1, and repaint both
        /// rows. Enter passes the current item to the root designer's ToolPicked, and any other key
        /// only writes a console line. Exceptions are shown in a message box.
        /// </summary>
        private void list_KeyDown(object sender, KeyEventArgs e)
        {
    
            try
            {
              ListBox list = sender as ListBox;

                Rectangle rc = list.GetItemRectangle(0);

                try
                {
                    rc = list.GetItemRectangle(selectedIndex);
                }
                catch (Exception ex)
                {
                    ex.ToString();
                }
          
#region 处理工具箱的一些事件
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        // Example: on row 0 Up does nothing, and on row 6 of 7 Down does nothing
                        // because 7 < 7 is false.
                        if (selectedIndex > 0)
                        {
                            selectedIndex--;
                            list.SelectedIndex = selectedIndex;
                            list.Invalidate(rc);
                            list.Invalidate(list.GetItemRectangle(selectedIndex));
                        }
                        break;
                    case Keys.Down:
                        if (selectedIndex + 1 < list.Items.Count)
                        {
                            selectedIndex++;
                            list.SelectedIndex = selectedIndex;
                            list.Invalidate(rc);
                            list.Invalidate(list.GetItemRectangle(selectedIndex));
                        }
                        break;
                    case Keys.Return:
                        if (DesignerHost == null) MessageBox.Show("idh Null");

                        // Uses DesignerHost directly rather than the service lookup that the mouse
                        // path uses.
                        IToolboxUser user = DesignerHost.GetDesigner(DesignerHost.RootComponent) as IToolboxUser;
                        if (user != null)
                        {
                            user.ToolPicked((ToolboxItem)list.Items[selectedIndex]);
                            list.Invalidate(rc);
                            list.Invalidate(list.GetItemRectangle(selectedIndex));
                        }
                        break;
                    case Keys.Right:
                    default:
                        Console.WriteLine("Error: Not able to add");
                        break;
                }
#endregion

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        #region IToolboxService成员

        /// <summary>
        /// Returns the ToolboxItem at selectedIndex, or null for the pointer row, which tells the
        /// designer no tool is armed; the host argument is not used.
        /// </summary>
        public ToolboxItem GetSelectedToolboxItem(IDesignerHost host)
        {
            ToolboxItem it = (ToolboxItem)toolbox.Items[selectedIndex];
            if (it.DisplayName == "指针")
            {
                return null;
            }
            else return it;
        }


        public ToolboxItem GetSelectedToolboxItem()
        {
            return GetSelectedToolboxItem(null);
        }

        /// <summary>
        /// The rows come only from InitializeToolbox; adding items here has no effect.
        /// </summary>
        public void AddToolboxItem(ToolboxItem toolboxItem, string category)
        {
        }

        public void AddToolboxItem(ToolboxItem toolboxItem)
        {
        }

        public bool IsToolboxItem(object serializedObject, IDesignerHost host)
        {
            return false;
        }

        public bool IsToolboxItem(object serializedObject)
        {
            return false;
        }

        public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
        {
        }

        /// <summary>
        /// Called by the designer once a tool has been placed. The used row is invalidated before
        /// selectedIndex changes so its highlight is erased, then selection returns to the pointer
        /// row, which is repainted.
        /// </summary>
        public void SelectedToolboxItemUsed()
        {
            toolbox.Invalidate(toolbox.GetItemRectangle(selectedIndex));
            selectedIndex = 0;
            toolbox.SelectedIndex = 0;
            toolbox.Invalidate(toolbox.GetItemRectangle(selectedIndex));
        }

        #endregion

        #region IToolboxService成员




        public CategoryNameCollection CategoryNames
        {
            get { return null; }
        }

        void IToolboxService.Refresh()
        {
        }

        #endregion

        #region IToolboxService成员


        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host)
        {
        }

        public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host)
        {
        }

        public bool IsSupported(object serializedObject, ICollection filterAttributes)
        {
           return false;    
        }

        public bool IsSupported(object serializedObject, IDesignerHost host)
        {
            return false;
           
        }

        public string SelectedCategory
        {
            get
            {
                return null;
            }
            set
            {
                 
            }
        }

        /// <summary>
        /// Expects the DataObject built by SerializeToolboxItem and extracts the ToolboxItem by
        /// type; any other object fails the cast and throws.
        /// </summary>
        public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host)
        {
            ToolboxItem toolItem = (ToolboxItem)((DataObject)serializedObject).GetData(typeof(ToolboxItem));
            return toolItem;
        }

        public ToolboxItem DeserializeToolboxItem(object serializedObject)
        {
            return DeserializeToolboxItem(serializedObject, DesignerHost);
        }

        public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host)
        {
            return null;
        }

        public ToolboxItemCollection GetToolboxItems(string category)
        {
            return null;
        }

        public ToolboxItemCollection GetToolboxItems(IDesignerHost host)
        {
            return null;
        }

        public ToolboxItemCollection GetToolboxItems()
        {
            return null;
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host)
        {
        }

        public void AddCreator(ToolboxItemCreatorCallback creator, string format)
        {
        }

        public bool SetCursor()
        {
            return false;
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem, string category)
        {
        }

        public void RemoveToolboxItem(ToolboxItem toolboxItem)
        {
        }

        /// <summary>
        /// Wraps the item in a DataObject, which list_MouseDown passes to DoDragDrop.
        /// </summary>
        public object SerializeToolboxItem(ToolboxItem toolboxItem)
        {
            DataObject dataObj=new DataObject(toolboxItem);

            return dataObj;
        }

        public void RemoveCreator(string format, IDesignerHost host)
        {
        }

        public void RemoveCreator(string format)
        {
        }


        #endregion

        private void toolbox_SizeChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// One tool entry: the component type to create, the name stored as "MyName", and the text
        /// shown in the list.
        /// </summary>
        class MyToolBoxItem
        {
            Type type;
            public Type Type
            {
                get { return type; }
                set { type = value; }
            }
            string name;
            public string Name
            {
                get { return name; }
                set { name = value; }
            }

            string displayName;
            public string DisplayName
            {
                get { return displayName; }
                set { displayName = value; }
            }

            public MyToolBoxItem()
            { 
            }
            public MyToolBoxItem(Type type,string name,string displayName)
            {
                this.type = type;
                this.name = name;
                this.displayName = displayName;
            }
        }
    }
}
