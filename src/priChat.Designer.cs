namespace chat
{
    partial class priChat
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(priChat));
            this.chat_out = new System.Windows.Forms.RichTextBox();
            this.chat_in = new System.Windows.Forms.RichTextBox();
            this.chat_send = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // chat_out
            // 
            this.chat_out.Location = new System.Drawing.Point(12, 12);
            this.chat_out.Name = "chat_out";
            this.chat_out.ReadOnly = true;
            this.chat_out.Size = new System.Drawing.Size(323, 259);
            this.chat_out.TabIndex = 0;
            this.chat_out.Text = "";
            // 
            // chat_in
            // 
            this.chat_in.Location = new System.Drawing.Point(12, 277);
            this.chat_in.Name = "chat_in";
            this.chat_in.Size = new System.Drawing.Size(229, 67);
            this.chat_in.TabIndex = 1;
            this.chat_in.Text = "";
            this.chat_in.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chat_in_KeyPress);
            // 
            // chat_send
            // 
            this.chat_send.Location = new System.Drawing.Point(247, 277);
            this.chat_send.Name = "chat_send";
            this.chat_send.Size = new System.Drawing.Size(88, 67);
            this.chat_send.TabIndex = 2;
            this.chat_send.Text = "Send";
            this.chat_send.UseVisualStyleBackColor = true;
            this.chat_send.Click += new System.EventHandler(this.chat_send_Click);
            // 
            // priChat
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(347, 356);
            this.Controls.Add(this.chat_send);
            this.Controls.Add(this.chat_in);
            this.Controls.Add(this.chat_out);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "priChat";
            this.Text = "Private Chat:";
            this.Load += new System.EventHandler(this.priChat_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.priChat_FormClosing);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.RichTextBox chat_out;
        private System.Windows.Forms.RichTextBox chat_in;
        private System.Windows.Forms.Button chat_send;
    }
}
