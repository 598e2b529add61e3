using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelraTia
{
    public class Form1 : Form
    {
        private Label label1;
        private System.ComponentModel.Container components;
        public Form1()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            System.Drawing.Point point = new System.Drawing.Point(12, 12);
            this.label1.Location = point;
            this.label1.Name = "label1";
            // 
            // Form1
            // 
            System.Drawing.SizeF sizeF = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleDimensions = sizeF;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            System.Drawing.Size size = new System.Drawing.Size(360, 75);
            base.ClientSize = size;
            base.Controls.Add(this.label1);
            this.Name = "Form1";
            base.Text = "TelraTia";
            base.Load += new System.EventHandler(Form1_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            if (!Module1.initialize_library() || !Module1.open_reader_writer_auto())
            {
                label1.Text = "リーダライタを開けません";
            }
        }
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
