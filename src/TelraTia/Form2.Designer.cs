using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TelraTia
{
    public class Form2 : Form
    {
        private DataGridView dataGridView1;
        private System.ComponentModel.Container components;
        public Form2()
        {
            bool initialized = false;
            try
            {
                InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(disposing: true);
                }
            }
        }
        private void DisposeComponents()
        {
            components?.Dispose();
        }
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            System.Drawing.Point point = new System.Drawing.Point(12, 12);
            this.dataGridView1.Location = point;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowTemplate.Height = 21;
            System.Drawing.Size size = new System.Drawing.Size(750, 529);
            this.dataGridView1.Size = size;
            this.dataGridView1.TabIndex = 0;
            // 
            // Form2
            // 
            System.Drawing.SizeF sizeF = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleDimensions = sizeF;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            System.Drawing.Size size2 = new System.Drawing.Size(774, 553);
            base.ClientSize = size2;
            base.Controls.Add(this.dataGridView1);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "Form2";
            base.Text = "Form2";
            base.Load += new System.EventHandler(Form2_Load);
            ((System.ComponentModel.ISupportInitialize)this.dataGridView1).EndInit();
            this.ResumeLayout(false);
        }
        private unsafe void Form2_Load(object sender, EventArgs e)
        {
            dataGridView1.Columns.Add("id", "ID");
            dataGridView1.Columns.Add("name", "名前");
            dataGridView1.Columns.Add("in_out", "在室");
            dataGridView1.Columns.Add("datetime", "日時");
            for (int i = 0; Module1.all_id[i][0] != 0; i++)
            {
                dataGridView1.Rows.Add(new string(Module1.all_id[i]), new string(Module1.all_name[i]), Module1.in_out[i] == 1 ? "入室" : "退室", DateTime.FromBinary(Module1.all_datetime[i]));
            }
        }
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeComponents();
                    return;
                }
                finally
                {
                    base.Dispose(disposing: true);
                }
            }
            base.Dispose(disposing: false);
        }
    }
}
