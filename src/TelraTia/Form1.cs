/*
 * Logs members in and out as FeliCa cards touch a reader. Loading opens the library and reader,
 * then a 500 ms timer polls. Only a card newly placed on the reader is read: its ID and name
 * blocks are matched to a slot in Module1's shared tables, and that slot's in/out flag and time
 * are updated.
 */
using System;
using System.Windows.Forms;

namespace TelraTia
{
    public unsafe class Form1 : Form
    {
        private Label label1;
        private Button button1;
        private Timer timer1;
        /// <summary>
        /// Whether the previous poll found a card, so a card left on the reader counts as one
        /// touch.
        /// </summary>
        private bool card_on;
        private System.ComponentModel.Container components;
        public Form1()
        {
            InitializeComponent();
        }
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 40);
            this.button1.Name = "button1";
            this.button1.Text = "一覧";
            this.button1.Click += new System.EventHandler(button1_Click);
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(timer1_Tick);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.ClientSize = new System.Drawing.Size(360, 75);
            base.Controls.Add(this.label1);
            base.Controls.Add(this.button1);
            this.Name = "Form1";
            base.Text = "TelraTia";
            base.Load += new System.EventHandler(Form1_Load);
            this.ResumeLayout(false);
        }
        private void Form1_Load(object sender, EventArgs e)
        {
            // On failure the timer never starts, so no polling happens and this message stays.
            if (!Module1.initialize_library() || !Module1.open_reader_writer_auto())
            {
                label1.Text = "リーダライタを開けません";
                return;
            }
            timer1.Start();
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            byte* system_code = stackalloc byte[] { 0xFF, 0xFF };
            byte* idm = stackalloc byte[8];
            byte* pmm = stackalloc byte[8];
            byte number_of_cards;
            structure_polling polling;
            polling.system_code = system_code;
            polling.time_slot = 0;
            structure_card_information card;
            card.card_idm = idm;
            card.card_pmm = pmm;
            // Comparing with the last poll acts only on the change from no card to card; a card
            // still present, or no card, returns early.
            bool was_on = card_on;
            card_on = Module1.polling_and_get_card_information(&polling, &number_of_cards, &card);
            if (!card_on || was_on)
            {
                return;
            }
            ushort service_code = 0x000B;
            byte* block_list = stackalloc byte[] { 0x80, 0x00, 0x80, 0x01 };
            byte* block_data = stackalloc byte[32];
            byte status_flag_1, status_flag_2, result_number_of_blocks;
            input_structure_read_block_without_encryption input;
            input.card_idm = idm;
            input.number_of_services = 1;
            input.service_code_list = &service_code;
            input.number_of_blocks = 2;
            input.block_list = block_list;
            output_structure_read_block_without_encryption output;
            output.status_flag_1 = &status_flag_1;
            output.status_flag_2 = &status_flag_2;
            output.result_number_of_blocks = &result_number_of_blocks;
            output.block_data = block_data;
            if (!Module1.polling_and_read_block_without_encryption(&polling, &input, &card, &output) || status_flag_1 != 0)
            {
                label1.Text = "カードを読めません";
                return;
            }
            // The 32 bytes are two 16-byte blocks, the first copied as the ID and the second as
            // the name; zeroing each block's last byte ends both as strings of at most 15
            // characters.
            block_data[15] = block_data[31] = 0;
            int i = 0;
            // Scans slots from 0 to the first one id_cmp reports as 0; if that slot is empty, its
            // first byte 0, it takes this card's ID and name below.
            while (Module1.id_cmp(Module1.all_id[i], (sbyte*)block_data) != 0)
            {
                i++;
            }
            if (Module1.all_id[i][0] == 0)
            {
                Buffer.MemoryCopy(block_data, Module1.all_id[i], 16, 16);
                Buffer.MemoryCopy(block_data + 16, Module1.all_name[i], 16, 16);
            }
            // Flips between 0 and 1, so a slot at 0 becomes 1 and shows 入室, and the next touch
            // shows 退室.
            Module1.in_out[i] ^= 1;
            DateTime now = DateTime.Now;
            Module1.all_datetime[i] = now.ToBinary();
            label1.Text = new string(Module1.all_name[i]) + (Module1.in_out[i] == 1 ? " 入室 " : " 退室 ") + now;
        }
        private void button1_Click(object sender, EventArgs e)
        {
            new Form2().ShowDialog();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
