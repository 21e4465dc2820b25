using System;
using System.Text;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Net.NetworkInformation;

namespace chat
{
    public class Form1 : Form
    {
        /// <summary>
        /// Created with the form, so the listen thread starts before the window is built. The same
        /// instance carries every send and the shared ClientCount.
        /// </summary>
        udp net = new udp();
        [DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hwnd, Boolean bInvert);
        /// <summary>
        /// Compared with the number after "ver:" in the update file read by Form1_Load.
        /// </summary>
        private int version = 13;
        /// <summary>
        /// Shared with udp, which reads it through getName for every packet it builds, so a changed
        /// nickname applies from the next send.
        /// </summary>
        public static string name = "noob";
        public static float size = 14.25F;
        private AboutBox about = new AboutBox();
        private OptionsBox options = new OptionsBox();
        /// <summary>
        /// Fixed pool of private windows. A null slot is free, and nextPri hands out the lowest
        /// free one.
        /// </summary>
        public priChat[] pri_chat = new priChat[100];

        /// <summary>
        /// Opacity as a percent, 10 to 100, kept in step with trackBar1.
        /// </summary>
        public static int trans = 95;

        public Form1()
        {
            net.recieved += new udp.ReturnEventHandle(addMessage);
            InitializeComponent();

        }

        void Form1_Load(object sender, System.EventArgs e)
        {
            // The track bar runs from 5 to 50, so doubling and dividing by 100 gives opacity 0.1
            // to 1.0. The designer value 45 gives 0.9.
            this.Opacity = (double)(trackBar1.Value * 2) / 100f;
            this.options_Load();
            // sendSpecial writes to UdpSocket, which the listen thread creates. The pause gives
            // that thread time to create and bind it before the two announcements go out.
            System.Threading.Thread.Sleep(1000);
            // Asks every client to reset its count and reply, and then tells them this client has
            // joined.
            net.sendSpecial("_ClCount");
            net.sendSpecial("_ClAnnounce");
            System.IO.Stream stream = null;
            try
            {
                System.Net.WebClient client = new System.Net.WebClient();
                stream = client.OpenRead("http://downloads.example/slackerchat/update.txt");
                System.IO.StreamReader reader = new System.IO.StreamReader(stream);
                String content = reader.ReadLine();
                // Skips lines until the marker line. If the stream ends first, ReadLine returns
                // null, and the resulting exception lands in the catch below like a network
                // failure.
                while (!content.StartsWith("</div>ver:"))
                {
                    content = reader.ReadLine();
                }
                if (content.StartsWith("</div>ver:"))
                {
                    // For a line such as "</div>ver:14", the split gives "14", and 14 > 13 shows
                    // the notice.
                    string[] splitme = content.Split(Convert.ToChar(":"));
                    if (int.Parse(splitme[1]) > version)
                    {
                        MessageBox.Show("There is a new version available.\nVisit http://downloads.example/slackerchat", "Notice");
                    }
                }
            }
            catch
            {
                MessageBox.Show("If you connect to the internet, SlackerChat can check for updates", "Notice");
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }

        }



        void button1_Click(object sender, System.EventArgs e)
        {
            // As with Enter, an empty box, or one holding only the newline left by Enter, is not sent.
            if (chat_input.Text != "\n" && chat_input.Text != "")
            {
                net.sendMessage(chat_input.Text);
            }
            chat_input.Clear();
        }




        /// <summary>
        /// Static, so any open private window can subscribe without a reference to the form.
        /// </summary>
        public delegate void ReturnEventHandle(string[] contents);
        public static event ReturnEventHandle recieved;
        public delegate void GuiThreadCallBack();
        /// <summary>
        /// Hands the received fields from the listen thread to addMessageThread. It is written just
        /// before the synchronous Invoke reads it.
        /// </summary>
        public string[] passer;

        /// <summary>
        /// Runs on the listen thread. Invoke blocks until addMessageThread has finished, so passer
        /// cannot be overwritten by the next datagram in the meantime. A private window that
        /// info_parse opens during that call already counts for PriChatEx. The same packet, public
        /// or private, is then raised on recieved to any subscriber.
        /// </summary>
        private void addMessage(object sender, string[] e)
        {
            passer = e;
            this.Invoke(new GuiThreadCallBack(this.addMessageThread));
            if (e != null)
            {
                if (recieved != null)
                {
                    // e comes from a split with at least two fields, so e[1], the sender's
                    // nickname, is always present.
                    if (this.PriChatEx(e[1]) == true)
                    {
                        recieved(e);
                    }
                }
            }


        }

        private void addMessageThread()
        {

            if (passer != null)
            {
                // A chat line "text`nick`ip`" plus trailing buffer bytes splits into 4 fields.
                // Commands and private messages carry a fourth backtick and give 5, so they go to
                // info_parse.
                if (passer.Length <= 4)
                {
                    // Prepends, so the newest message sits at the top of the output box.
                    chat_output.Text = "\n" + passer[1] + " : \n" + "  " + passer[0] + chat_output.Text;
                    if (chat_input.Focused == false)
                    {
                        // Flashes the taskbar entry only when the user is not typing in the input
                        // box.
                        FlashWindow(this.Handle, true);
                    }

                    if (this.isonlist(passer[1]) == false)
                    {
                        chat_list.Items.Add(this.passer[1]);
                    }
                }
                else
                {
                    this.info_parse(this.passer);
                }
                // Refreshed on every packet, so the label shows whatever info_parse has counted so
                // far.
                status_online.Text = "Slackers online: " + net.ClientCount.ToString();
            }
            else
            {
                passer = null;
            }
        }

        private void chat_input_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter sends the current text. An empty box is not sent, and a box holding only a
            // newline, left by Enter on empty input, is cleared instead of sent.
            if (e.KeyChar == Convert.ToChar("\r") && chat_input.Text != "\n" && chat_input.Text != "") 
            {
                net.sendMessage(chat_input.Text);
                chat_input.Clear();
            }
            else if (chat_input.Text == "\n")
            {
                chat_input.Clear();
            }
        }

        void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            options_Save();
            // Saves before stopping the listener, so the options are written even if the abort
            // throws.
            net.ListenThread.Abort();
        }

        void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            this.Close();

        }

        void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            about.Show();
        }

        void optionsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            options.Show();
        }

        /// <summary>
        /// Linear search by exact, case-sensitive string match on the displayed nicknames.
        /// </summary>
        public bool isonlist(string findme)
        {
            for (int i = 0; i < chat_list.Items.Count; i++)
            {
                if ((string)chat_list.Items[i] == findme)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// pme[3] holds either a command word or the nickname of a private-message target. The
        /// command words are tested first, so a nickname equal to one of them is never treated as a
        /// private target.
        /// </summary>
        public void info_parse(string[] pme)
        {
            if (pme[3] == "_ClCount")
            {
                // Every client that receives a count request, the sender included, resets to 0 and
                // replies once. Each reply then adds one on every client, so all counts settle at
                // the number of repliers.
                net.ClientCount = 0;
                net.sendSpecial("_ClCountRes");
            }
            else if (pme[3] == "_ClCountRes")
            {
                net.ClientCount++;
                bool exists = false;
                for (int i = 0; i < chat_list.Items.Count; i++)
                {
                    if ((string)chat_list.Items[i] == pme[1])
                    {
                        exists = true;
                    }
                }
                if (exists == false)
                {
                    chat_list.Items.Add(pme[1]);
                }
            }
            else if (pme[3] == "_ClAnnounce")
            {
                bool exists = false;
                IPAddress from;
                // Skips this client's own announcement by matching the sender's IP field against
                // this host's addresses. An unparsable IP field counts as foreign, so the name is
                // added, with no check for a name already listed.
                if (IPAddress.TryParse(pme[2], out from))
                {
                    for (int i = 0; i < net.addr.Length; i++)
                    {
                        if (from.Equals(net.addr[i]))
                        {
                            exists = true;
                        }
                    }
                }
                if (exists == false)
                {
                    chat_list.Items.Add(pme[1]);
                }

            }
            else if ((pme[3] == name) && (this.PriChatEx(pme[1]) == false))
            {
                int nextfree = this.nextPri();
                // All 100 slots are taken, so the message gets no window.
                if (nextfree < 0)
                {
                    return;
                }
                pri_chat[nextfree] = new priChat(this.Opacity, this.chat_output.Font, pme[1], name);
                pri_chat[nextfree].Show();
                // The window's send and die events route back to sendPrivate and killChat, which
                // frees its slot.
                pri_chat[nextfree].send += new priChat.ReturnEventHandle(this.sendPrivate);
                pri_chat[nextfree].die += new priChat.DieEventHandle(this.killChat);
            }
        }

        public static string getName()
        {
            return name;
        }
        public static void setName(string n)
        {
            Form1.name = n;
        }


        public static void setOppac(int set)
        {

        }

        public void setOpac(int set)
        {
            // Takes a percent, so 90 gives opacity 0.9.
            this.Opacity = (double)set / 100;
        }

        public void sendPrivate(string sendme, string sendto)
        {
            net.sendPrivate(sendme, sendto);
        }
        public void killChat(string killThis)
        {
            // Clears every slot chatting with that nickname, freeing each one for nextPri.
            for (int i = 0; i < this.pri_chat.Length; i++)
            {
                if (pri_chat[i] != null)
                {
                    if (this.pri_chat[i].chatWith == killThis)
                    {
                        this.pri_chat[i] = null;
                    }
                }
            }
        }

        /// <summary>
        /// True when any live window chats with chW. It checks all slots, because freed slots can
        /// leave gaps.
        /// </summary>
        public bool PriChatEx(string chW)
        {
            for (int i = 0; i < this.pri_chat.Length; i++)
            {
                if (pri_chat[i] != null)
                {
                    if (this.pri_chat[i].chatWith == chW)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int nextPri()
        {
            for (int i = 0; i < this.pri_chat.Length; i++)
            {
                if (this.pri_chat[i] == null)
                {
                    return i;
                }
            }
            // -1 means the pool is full. Both callers return without opening a window.
            return -1;
        }

        #region options
        /// <summary>
        /// options.dat holds the nickname on line one and the font size on line two. A missing file
        /// is created with the current values, "noob" and 14.25 at startup.
        /// </summary>
        public void options_Load()
        {
            if (File.Exists("options.dat"))
            {
                StreamReader sr = new StreamReader("options.dat");
                try
                {
                    // name is set before the size is parsed. If only the second line is bad, the
                    // catch rewrites the file with the name from the file and the old size.
                    name = sr.ReadLine();
                    size = (float)double.Parse(sr.ReadLine());
                    // Setting this text raises TextChanged, whose handler parses it and applies
                    // the font as well.
                    this.fontsize.Text = "" + size;
                    chat_output.Font = new System.Drawing.Font(chat_output.Font.FontFamily, size, chat_output.Font.Style);
                    sr.Close();
                }
                catch
                {
                    sr.Close();
                    MessageBox.Show("The configuration file was corrupt, a new one will be created", "Error");
                    options_Save();
                }
            }
            else
            {
                options_Save();
            }
           
        }

        public static void options_Save()
        {
            // Overwrites the whole file. The size is written with the current culture's number
            // format, which double.Parse in options_Load reads back on the same machine.
            StreamWriter sw = new StreamWriter("options.dat");
            sw.WriteLine(Form1.name);
            sw.WriteLine(Form1.size);
            sw.Close();
        }
        #endregion
        /// <summary>
        /// Clears the list and count, then asks every client, this one too, for a count reply, so
        /// each is counted and listed again.
        /// </summary>
        private void toolStripSplitButton1_ButtonClick(object sender, EventArgs e)
        {
            net.ClientCount = 0;
            net.sendSpecial("_ClCount");
            this.chat_list.Items.Clear();
        }

        private void trackBar1_Scroll(object sender, EventArgs e)
        {
            this.Opacity = (double)(trackBar1.Value * 2) / 100f;
            // Stores the same percent that the opacity was set from, for example track value 30
            // gives 60.
            trans = trackBar1.Value * 2;
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // An empty box, text that is not a number, or a size of zero or less throws here.
                // Font rejects non-positive sizes, so the catch handles all of them alike.
                chat_output.Font = new System.Drawing.Font(chat_output.Font.FontFamily, (float)double.Parse(fontsize.Text), chat_output.Font.Style);
                Form1.size = (float)double.Parse(fontsize.Text);
            }
            catch
            {
                // Setting the text raises this handler again. "14.25" parses, so the reset
                // restores the default font without a second error.
                fontsize.Text = "14.25";
                MessageBox.Show("Invalid text size.","Error");
            }
        }

        private void chat_list_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Opens a private window for the double-clicked nickname, unless nothing is selected
            // or a window with that nickname already exists.
            if(chat_list.SelectedItem != null && this.PriChatEx((string)chat_list.SelectedItem) == false)
            {
                int nextfree = nextPri();
                if (nextfree < 0)
                {
                    return;
                }
                pri_chat[nextfree] = new priChat(this.Opacity, this.chat_output.Font, (string)chat_list.SelectedItem, name);
                pri_chat[nextfree].Show();
                pri_chat[nextfree].send += new priChat.ReturnEventHandle(this.sendPrivate);
                pri_chat[nextfree].die += new priChat.DieEventHandle(this.killChat);
            }
        }

        #region designer
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.RichTextBox chat_input;
        private System.Windows.Forms.Button button1;
        /// <summary>
        /// Read-only log of all public messages, newest first. Its font is also handed to each new
        /// private window.
        /// </summary>
        private System.Windows.Forms.RichTextBox chat_output;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel status_online;
        private System.Windows.Forms.ToolStripSplitButton toolStripSplitButton1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ListBox chat_list;
        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.TextBox fontsize;
        private System.Windows.Forms.Label label1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places the controls and wires each event handler named above. The track bar's
        /// 5 to 50 range, with start value 45, sets the opacity scale used by trackBar1_Scroll.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.chat_input = new System.Windows.Forms.RichTextBox();
            this.button1 = new System.Windows.Forms.Button();
            this.chat_output = new System.Windows.Forms.RichTextBox();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.status_online = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripSplitButton1 = new System.Windows.Forms.ToolStripSplitButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chat_list = new System.Windows.Forms.ListBox();
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.fontsize = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // chat_input
            // 
            this.chat_input.Location = new System.Drawing.Point(12, 354);
            this.chat_input.Name = "chat_input";
            this.chat_input.Size = new System.Drawing.Size(257, 100);
            this.chat_input.TabIndex = 1;
            this.chat_input.Text = "";
            this.chat_input.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.chat_input_KeyPress);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(275, 354);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(129, 100);
            this.button1.TabIndex = 2;
            this.button1.Text = "Send";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // chat_output
            // 
            this.chat_output.AutoWordSelection = true;
            this.chat_output.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chat_output.Location = new System.Drawing.Point(15, 27);
            this.chat_output.Name = "chat_output";
            this.chat_output.ReadOnly = true;
            this.chat_output.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.chat_output.Size = new System.Drawing.Size(392, 312);
            this.chat_output.TabIndex = 3;
            this.chat_output.Text = "";
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.optionsToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(563, 24);
            this.menuStrip1.TabIndex = 4;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(35, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            this.exitToolStripMenuItem.Size = new System.Drawing.Size(103, 22);
            this.exitToolStripMenuItem.Text = "Exit";
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // optionsToolStripMenuItem
            // 
            this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
            this.optionsToolStripMenuItem.Size = new System.Drawing.Size(56, 20);
            this.optionsToolStripMenuItem.Text = "Options";
            this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(48, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.status_online,
            this.toolStripSplitButton1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 461);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(563, 22);
            this.statusStrip1.TabIndex = 5;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // status_online
            // 
            this.status_online.Name = "status_online";
            this.status_online.Size = new System.Drawing.Size(81, 17);
            this.status_online.Text = "Slackers online:";
            // 
            // toolStripSplitButton1
            // 
            this.toolStripSplitButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripSplitButton1.Image = ((System.Drawing.Image)(resources.GetObject("toolStripSplitButton1.Image")));
            this.toolStripSplitButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripSplitButton1.Name = "toolStripSplitButton1";
            this.toolStripSplitButton1.Size = new System.Drawing.Size(32, 20);
            this.toolStripSplitButton1.Text = "toolStripSplitButton1";
            this.toolStripSplitButton1.ButtonClick += new System.EventHandler(this.toolStripSplitButton1_ButtonClick);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chat_list);
            this.groupBox1.Location = new System.Drawing.Point(413, 27);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(150, 321);
            this.groupBox1.TabIndex = 6;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Who's Online";
            // 
            // chat_list
            // 
            this.chat_list.FormattingEnabled = true;
            this.chat_list.Location = new System.Drawing.Point(6, 19);
            this.chat_list.Name = "chat_list";
            this.chat_list.Size = new System.Drawing.Size(138, 290);
            this.chat_list.TabIndex = 0;
            this.chat_list.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.chat_list_MouseDoubleClick);
            // 
            // trackBar1
            // 
            this.trackBar1.Location = new System.Drawing.Point(410, 402);
            this.trackBar1.Maximum = 50;
            this.trackBar1.Minimum = 5;
            this.trackBar1.Name = "trackBar1";
            this.trackBar1.Size = new System.Drawing.Size(153, 45);
            this.trackBar1.TabIndex = 7;
            this.trackBar1.Value = 45;
            this.trackBar1.Scroll += new System.EventHandler(this.trackBar1_Scroll);
            // 
            // fontsize
            // 
            this.fontsize.Location = new System.Drawing.Point(472, 354);
            this.fontsize.Name = "fontsize";
            this.fontsize.Size = new System.Drawing.Size(79, 20);
            this.fontsize.TabIndex = 8;
            this.fontsize.Text = "14.25";
            this.fontsize.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(417, 359);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(49, 13);
            this.label1.TabIndex = 9;
            this.label1.Text = "Fontsize:";
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(563, 483);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.fontsize);
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.chat_output);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.chat_input);
            this.Controls.Add(this.menuStrip1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip1;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.Text = "SlackerChat";
            this.TransparencyKey = System.Drawing.Color.Lime;
            this.Load += new System.EventHandler(this.Form1_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }

    /// <summary>
    /// Owns the multicast socket and the background receive loop. It builds every outgoing packet
    /// in the same order, payload, nickname, address, then an optional command or target, so the
    /// receiver can tell packet kinds apart by field count.
    /// </summary>
    class udp
    {
        /// <summary>
        /// Text form of this host's first resolved address, sent as the third field of every
        /// packet.
        /// </summary>
        public string IPAD;
        public System.Threading.Thread ListenThread;
        /// <summary>
        /// All addresses of this host, used by info_parse to recognise its own announcements.
        /// </summary>
        public System.Net.IPAddress[] addr;
        public Socket UdpSocket;
        /// <summary>
        /// Reset and incremented by Form1 on the GUI thread and shown in the status bar.
        /// </summary>
        public int ClientCount;

        public string name()
        {
            return Form1.getName();
        }
        /// <summary>
        /// Every send except sendTo goes to this group and port, which is the same port the
        /// listener binds.
        /// </summary>
        IPEndPoint multiep = new IPEndPoint(IPAddress.Parse("231.3.3.7"), 5648);
        public int channel = 7;
        public udp()
        {
            IPHostEntry iphostentry = Dns.GetHostByName(Dns.GetHostName());
            addr = iphostentry.AddressList;
            IPAD = Convert.ToString(addr[0]);
            Console.Write("Starting net component");
            ListenThread = new Thread(new ThreadStart(listen));
            ListenThread.Priority = System.Threading.ThreadPriority.BelowNormal;
            // As a background thread, the listener does not keep the process alive once the form
            // closes.
            ListenThread.IsBackground = true;
            ListenThread.Start();
        }



        public void listen()
        {
            System.Console.WriteLine("Starting passive listening thread...");
            UdpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram,
            ProtocolType.Udp);
            // Binds every local interface on the group's port before joining, so datagrams sent to
            // the group arrive on this socket.
            IPEndPoint ep = new IPEndPoint(IPAddress.Any, 5648);
            UdpSocket.Ttl = 42;
            UdpSocket.Bind(ep);
            UdpSocket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AddMembership,
            new MulticastOption(IPAddress.Parse("231.3.3.7")));
            while (true)
            {
                if (UdpSocket.Available >= 0)
                {
                    // Datagrams longer than 1024 bytes are cut off (Windows reports that as a
                    // message-size error after filling the buffer). Unused buffer bytes decode as
                    // NUL characters and end up in the last split field.
                    byte[] buffer = new byte[1024];
                    try
                    {
                        // Receive blocks until a datagram arrives. The pause below then limits the
                        // loop to one datagram per wake-up.
                        UdpSocket.Receive(buffer);
                    }
                    catch (SocketException ex) when (ex.SocketErrorCode == SocketError.MessageSize)
                    {
                    }
                    string Sdata = System.Text.Encoding.ASCII.GetString(buffer, 0, buffer.Length);
                    // Raised on this thread, so handlers must marshal to the GUI themselves, as
                    // addMessage does. A datagram with no backtick splits into a single field and
                    // is dropped.
                    string[] packet = Sdata.Split(Convert.ToChar("`"));
                    if (packet.Length >= 2 && recieved != null)
                    {
                        recieved(this, packet);
                    }
                }
                Thread.Sleep(30);
            }
        }

       /// <summary>
       /// Input containing a backtick is cut at the first one, so "hi`x" sends "hi`nick`ip`", and
       /// typed text cannot add fields. Text starting with "_" and holding no backtick is sent as a
       /// command, so typing "_ClCount" triggers a recount. Encoding.ASCII turns non-ASCII
       /// characters into "?".
       /// </summary>
       public void sendMessage(string mes)
        {
            byte[] sendthis;
            if (mes.Contains("`"))
            {
                string[] cut = mes.Split(Convert.ToChar("`"));
                sendthis = Encoding.ASCII.GetBytes(cut[0] + "`" + this.name() + "`" + this.IPAD + "`");
                UdpSocket.SendTo(sendthis, SocketFlags.None, multiep);            
            }
            else
            {

                if (mes.StartsWith("_"))
                {
                    sendSpecial(mes);
                }
                else
                {
                    sendthis = Encoding.ASCII.GetBytes(mes + "`" + this.name() + "`" + this.IPAD + "`");
                    UdpSocket.SendTo(sendthis, SocketFlags.None, multiep);
                }
            }
        }

        public void sendSpecial(string mes)
        {
            // The literal "null" payload and the fourth field give 5 fields on receipt, which
            // routes the packet to info_parse.
            byte[] sendthis = Encoding.ASCII.GetBytes("null`"+ this.name() + "`" + this.IPAD + "`" + mes + "`");
            UdpSocket.SendTo(sendthis, SocketFlags.None, multiep);
        }

        public void sendPrivate(string mes,string sendto)
        {
            // Goes to the whole group. Only the client whose nickname equals sendto treats it as
            // private. Text is cut at its first backtick, as in sendMessage.
            byte[] sendthis = Encoding.ASCII.GetBytes(mes.Split(Convert.ToChar("`"))[0] + "`" + this.name() + "`" + this.IPAD + "`" + sendto + "`");
            UdpSocket.SendTo(sendthis, SocketFlags.None, multiep);
        }

        /// <summary>
        /// Same format as sendMessage, but sent to one address on the chat port, with no "_"
        /// command handling.
        /// </summary>
        public void sendTo(string mes, IPAddress ip)
        {
            byte[] sendthis;
            if (mes.Contains("`"))
            {
                string[] cut = mes.Split(Convert.ToChar("`"));
                sendthis = Encoding.ASCII.GetBytes(cut[0] + "`" + this.name() + "`" + this.IPAD + "`");
                UdpSocket.SendTo(sendthis, SocketFlags.None, new IPEndPoint(ip,5648));
            }
            else
            {
                sendthis = Encoding.ASCII.GetBytes(mes + "`" + this.name() + "`" + this.IPAD + "`");
                UdpSocket.SendTo(sendthis, SocketFlags.None, new IPEndPoint(ip, 5648));
            }
        }
        public delegate void ReturnEventHandle(object source, string[] contents);
        public event ReturnEventHandle recieved;
    }
}
