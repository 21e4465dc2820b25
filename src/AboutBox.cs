/*
 * Shows the product name and version read from the executing assembly's attributes. It hides
 * instead of closing, both on OK and when a close is requested, so one instance can be shown again
 * and again.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace chat
{
    public partial class AboutBox : Form
    {
        public AboutBox()
        {
            this.InitializeComponent();
            Assembly me = Assembly.GetExecutingAssembly();
            product_label.Text = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(me, typeof(AssemblyProductAttribute))).Product;
            version_label.Text = "Version " + me.GetName().Version;
        }

        private void ok_button_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void AboutBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Hidden, not closed, so the About menu can show this same box again.
            e.Cancel = true;
            this.Hide();
        }
    }
}
