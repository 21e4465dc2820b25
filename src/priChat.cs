/*
 * A private-chat window for one partner, chatWith, as seen by the local user, chatName. Outgoing
 * text is raised through send with chatWith as recipient and prepended to chat_out, so the newest
 * message sits at the top. Incoming arrays arrive through the static Form1.recieved event, are
 * parked in the static passer, then marshalled onto the UI thread with Invoke for addMessageThread
 * to filter and display. Closing the window unsubscribes and raises die with the partner's name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace chat
{
    public partial class priChat : Form
    {
        public delegate void ReturnEventHandle(string contents, string sendto);
        public event ReturnEventHandle send;

        public delegate void DieEventHandle(string chatw);
        public event DieEventHandle die;

        public string chatWith;
        public string chatName;

        /// <summary>
        /// Static, so one slot is shared by every open priChat; each addMessage overwrites it just
        /// before its Invoke reads it.
        /// </summary>
        public static string[] passer;
        public priChat(double opac, System.Drawing.Font tFont, string chatPart, string nickname)
        {
            // This subscription to the static Form1.recieved is removed when the window closes.
            Form1.recieved += new Form1.ReturnEventHandle(addMessage);

            this.InitializeComponent();
            this.Opacity = opac;
            chat_out.Font=tFont;
            this.Text = "Private Chat: " + chatPart;
            this.chatWith = chatPart;
            this.chatName = nickname;
        }
        public delegate void GuiThreadCallBack();
        /// <summary>
        /// Invoke blocks until addMessageThread has run on the window's thread; any exception from
        /// it is only logged to the console.
        /// </summary>
        private void addMessage(string[] e)
        {
            try
            {
                passer = e;
                this.Invoke(new GuiThreadCallBack(addMessageThread), null);
            }
            catch
            {
                Console.WriteLine("Error: invoke error");
            }
            
        }
        private void addMessageThread()
        {
            if (passer != null)
            {
                // Indexes 1 and 3 pick which conversation the message belongs to; index 1 is shown
                // as the sender and index 0 as the text. Arrays shorter than four elements throw here.
                if ((passer[3] == chatName && passer[1] == chatWith) || (passer[3] == chatWith && passer[1] == chatName))
                {
                    // Example: passer {"hi", "bob", x, "me"} with chatName "me" and chatWith "bob"
                    // puts "\nbob : \n  hi" before the old log.
                    chat_out.Text = "\n" + passer[1] + " : " + "\n  " + passer[0] + chat_out.Text;
                    // Flash the window only when the user isn't already typing in it.
                    if (chat_in.Focused == false)
                    {
                        Form1.FlashWindow(this.Handle, true);
                    }
                }
            }
            else
            {
                passer = null;
            }
        }
        private void priChat_Load(object sender, EventArgs e)
        {
        }

        private void chat_in_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A chat_in that is empty or holds only "\n" is not sent.
            if (e.KeyChar == System.Convert.ToChar("\r") && chat_in.Text != "\n" && chat_in.Text != "")
            {
                // The Enter keystroke isn't marked handled, so the box may be left holding "\n";
                // the else branch clears that on the next key press.
                send(chat_in.Text, chatWith);
                chat_out.Text = "\n" + chatName + " :" + "\n  " + chat_in.Text + chat_out.Text;
                chat_in.Clear();
            }
            else
            {
                if (chat_in.Text == "\n")
                {
                    chat_in.Clear();
                }
            }
        }

        private void priChat_FormClosing(object sender, FormClosingEventArgs e)
        {
            Form1.recieved -= new Form1.ReturnEventHandle(addMessage);
            // Passes the partner name so the owner can identify which window closed.
            die(this.chatWith);
        }

        /// <summary>
        /// Same send-and-echo steps as pressing Enter in chat_in.
        /// </summary>
        private void chat_send_Click(object sender, EventArgs e)
        {
            if (chat_in.Text != "\n" && chat_in.Text != "")
            {
                send(chat_in.Text, chatWith);
                chat_out.Text = "\n" + chatName + " :" + "\n  " + chat_in.Text + chat_out.Text;
                chat_in.Clear();
            }
            else
            {
                if (chat_in.Text == "\n")
                {
                    chat_in.Clear();
                }
            }
        }
    }
}
