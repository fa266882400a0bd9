/*
 * A preview form that shows one bitmap. The constructor stores the bitmap and sets the picture box
 * to AutoSize, and the Load handler then assigns the image, so it appears only once the form
 * loads. The form itself is set to AutoSize and AutoScroll.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PeldaLin.IEDP.FPManagement
{
    /// <summary>
    /// 图片展示
    /// </summary>
    public class PrintMap : Form
    {
        private System.Windows.Forms.PictureBox pictureBox1;
        /// <summary>
        /// Holds the bitmap from the constructor until PrintMap_Load puts it into the picture box.
        /// </summary>
        private Bitmap map;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The designer components are released only on an explicit Dispose, not when called
            // from a finalizer.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(278, 283);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // PrintMap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(278, 283);
            this.Controls.Add(this.pictureBox1);
            this.Name = "PrintMap";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "打印预览";
            this.Load += new System.EventHandler(this.PrintMap_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_map">用于显示的图像</param>
        /// <param name="width">展示区域宽度</param>
        /// <param name="height">展示区域高度</param>
        public PrintMap(Bitmap _map,int width,int height) {
            InitializeComponent();
            this.map = _map;
            // This is set after InitializeComponent, so it replaces the designer's default;
            // AutoSize makes the picture box take the bitmap's size.
            this.pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
        }

        private void PrintMap_Load(object sender, EventArgs e) {
            pictureBox1.Image = map;
        }

    }
}
