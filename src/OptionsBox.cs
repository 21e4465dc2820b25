using System;
using System.Windows.Forms;

namespace chat
{
    public partial class OptionsBox : Form
    {
        public OptionsBox()
        {
            this.InitializeComponent();
        }

        private void OptionsBox_VisibleChanged(object sender, EventArgs e)
        {
            // options.dat is read after this box is made, so the name is fetched each time it opens.
            if (this.Visible)
            {
                name_box.Text = Form1.getName();
            }
        }

        private void ok_button_Click(object sender, EventArgs e)
        {
            Form1.setName(name_box.Text);
            Form1.options_Save();
            this.Hide();
        }

        private void OptionsBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hidden, not closed, so the Options menu can show this same box again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
