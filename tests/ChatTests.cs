/*
 * Drives one live Form1 through its private handlers and its network path, and reads its fields by
 * reflection. Other chat clients are imitated by sending backtick-separated datagrams (text,
 * sender name, sender address, then a command or a private recipient) to the group the form
 * listens on. The jobs run in name order and build on each other's state: the options file, the
 * font size, the online list and the client count. Dialogs closes the message boxes the form
 * raises, and Until pumps the message loop so received packets get handled while a job waits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using chat;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: TestCaseOrderer("ChatTests.ByName", "tests")]

namespace ChatTests
{
    /// <summary>Runs the jobs in the order of their names, so Job12Exit, which stops the listener, runs last.</summary>
    public class ByName : ITestCaseOrderer
    {
        /// <summary>
        /// Sorting is ordinal, so it matches job number only because the numbers are zero-padded;
        /// "Job10" sorts after "Job09", but an unpadded "Job2" would sort after it.
        /// </summary>
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
        {
            return testCases.OrderBy(c => c.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }

    /// <summary>
    /// One Form1 for the whole run (its listener binds port 5648 for good), run inside the stand-in LAN.
    /// Other clients are played by datagrams sent to the group from this test.
    /// </summary>
    public class Jobs
    {
        /// <summary>
        /// These flags cover private instance controls such as chat_output and also static fields
        /// such as Form1's recieved, so one Get and one Call serve both.
        /// </summary>
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// This single instance is shared by every job, so each job starts from whatever the
        /// previous one left behind.
        /// </summary>
        static readonly Form1 form;

        static Jobs()
        {
            // A new empty working directory makes options.dat start absent on each run, so Job01
            // sees exactly the file that the form writes on first show.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "chat-tests-" + Guid.NewGuid())).FullName;
            form = new Form1();
            // Reading Handle creates the native window without showing it, and the pause gives
            // startup work time to run before the first job.
            IntPtr handle = form.Handle;
            Thread.Sleep(1000);
        }

        static object Get(object owner, string name)
        {
            // Lookup is by name on the runtime type. If the field does not exist, GetField returns
            // null and GetValue then throws a NullReferenceException.
            return owner.GetType().GetField(name, All).GetValue(owner);
        }

        static T Control<T>(string name)
        {
            return (T)Get(form, name);
        }

        static object Net(string name)
        {
            // Reads a field of the form's net object, such as ClientCount, IPAD or ListenThread.
            return Get(Get(form, "net"), name);
        }

        static void Call(object owner, string name, params object[] args)
        {
            // The handlers are private, so they are invoked directly with the sender and event
            // arguments they expect. An exception thrown inside them arrives wrapped in a
            // TargetInvocationException.
            owner.GetType().GetMethod(name, All).Invoke(owner, args);
        }

        static bool Until(Func<bool> done)
        {
            // Polls up to 100 times with 50 ms pauses, about five seconds in all. DoEvents lets
            // pending window messages run on this thread between checks.
            for (int i = 0; i < 100 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            // The condition is checked once more, so a change that lands during the last pause
            // still counts.
            return done();
        }

        /// <summary>Runs act, closing each message box it opens; returns their captions.</summary>
        static List<string> Dialogs(Action act)
        {
            List<string> captions = new List<string>();
            // A Forms timer ticks on the UI thread, so it can fire while a message box runs its
            // own modal loop inside act.
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
            closer.Tick += (s, e) =>
            {
                // ToList copies the open forms before any are closed, because closing one changes
                // Application.OpenForms during the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    captions.Add(f.Text);
                    f.Close();
                }
            };
            closer.Start();
            act();
            closer.Stop();
            return captions;
        }

        /// <summary>Sends a datagram to the chat's group, as another client would.</summary>
        static void Packet(string packet)
        {
            // A fresh unbound client sends each packet, and using disposes it right after the
            // send.
            using (UdpClient other = new UdpClient())
            {
                byte[] data = Encoding.ASCII.GetBytes(packet);
                other.Send(data, data.Length, new IPEndPoint(IPAddress.Parse("231.3.3.7"), 5648));
            }
        }

        static string Output()
        {
            return Control<RichTextBox>("chat_output").Text;
        }

        static ListBox.ObjectCollection Online()
        {
            return Control<ListBox>("chat_list").Items;
        }

        /// <summary>
        /// Reads options.dat from the test's working directory; the first line holds the nickname
        /// and the second the font size.
        /// </summary>
        static string[] OptionsFile()
        {
            return File.ReadAllLines("options.dat");
        }

        [Fact]
        public void Job01Start()
        {
            // The first Show raises exactly one Notice box, and the options file then holds the
            // nickname noob and the size 14.25.
            List<string> shown = Dialogs(() => form.Show());
            Assert.Equal(new[] { "Notice" }, shown);
            Assert.Equal(new[] { "noob", "14.25" }, OptionsFile());
            // The form's own name appears in the online list only after its own packet comes back,
            // hence the wait.
            Assert.True(Until(() => Online().Contains(Form1.getName())));

            File.WriteAllLines("options.dat", new[] { "carol", "20" });
            // options_Load applies both lines: the name from the first line and the font size 20
            // from the second.
            Call(form, "options_Load");
            Assert.Equal("carol", Form1.getName());
            Assert.Equal(20f, Control<RichTextBox>("chat_output").Font.Size);

            File.WriteAllLines("options.dat", new[] { "dora", "big" });
            // A size line that is not a number raises an Error. The file is then rewritten with
            // the new name and the size already in use, 20, in place of "big".
            Assert.Equal(new[] { "Error" }, Dialogs(() => Call(form, "options_Load")));
            Assert.Equal(new[] { "dora", "20" }, OptionsFile());
        }

        [Fact]
        public void Job02UpdateCheck()
        {
            string page = null;
            HttpListener site = new HttpListener();
            // Binding the + prefix on port 80 needs administrator rights or a URL reservation on
            // Windows.
            site.Prefixes.Add("http://+:80/");
            site.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until the next request. After site.Stop it throws
                        // HttpListenerException, and that ends the loop and the thread.
                        HttpListenerContext c = site.GetContext();
                        // page is a captured variable read on each request, so each assignment
                        // below sets what the next Form1_Load receives.
                        byte[] body = Encoding.ASCII.GetBytes(page);
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
            }) { IsBackground = true }.Start();
            try
            {
                page = "<html>\n</div>ver:14\n";
                // A page whose ver line says 14 raises a Notice box, while 13 raises none.
                Assert.Equal(new[] { "Notice" }, Dialogs(() => Call(form, "Form1_Load", form, EventArgs.Empty)));
                page = "<html>\n</div>ver:13\n";
                Assert.Empty(Dialogs(() => Call(form, "Form1_Load", form, EventArgs.Empty)));
            }
            finally
            {
                // Stopping in finally frees port 80 even when an assertion fails.
                site.Stop();
            }
        }

        [Fact]
        public void Job03SendPublic()
        {
            RichTextBox input = Control<RichTextBox>("chat_input");
            input.Text = "typed";
            // Pressing Enter sends the text and clears the box. A lone newline is cleared too, but
            // nothing shows for it in the output.
            Call(form, "chat_input_KeyPress", input, new KeyPressEventArgs('\r'));
            Assert.Equal("", input.Text);
            input.Text = "\n";
            Call(form, "chat_input_KeyPress", input, new KeyPressEventArgs('\r'));
            Assert.Equal("", input.Text);
            // A typed "_ClCount" never shows in the output, and "job3`cut" shows only "job3"
            // because the backtick ends the text field.
            input.Text = "_ClCount";
            Control<Button>("button1").PerformClick();
            input.Text = "job3`cut";
            Control<Button>("button1").PerformClick();
            string me = Form1.getName();
            Assert.True(Until(() => Output().Contains("job3")));
            // The newest message is placed first, each as a newline, then "name : ", then a
            // newline and the text indented by two spaces.
            Assert.StartsWith("\n" + me + " : \n  job3\n" + me + " : \n  typed", Output());
        }

        [Fact]
        public void Job04ReceivePublic()
        {
            Control<Button>("button1").Focus();
            Packet("hello`dave`10.77.0.9`");
            Assert.True(Until(() => Output().StartsWith("\ndave : \n  hello")));
            Assert.Contains("dave", Online().Cast<string>());
            // The status label shows the net object's ClientCount after the word "Slackers online:
            // ".
            Assert.Equal("Slackers online: " + Net("ClientCount"), Control<ToolStripStatusLabel>("status_online").Text);
        }

        [Fact]
        public void Job05WhosOnline()
        {
            // A "_ClCountRes" reply adds its sender to the online list.
            Packet("null`erin`10.77.0.9`_ClCountRes`");
            Assert.True(Until(() => Online().Contains("erin")));
            // An "_ClAnnounce" carrying the form's own IPAD is ignored, while one from any other
            // address adds the sender.
            Packet("null`self`" + Net("IPAD") + "`_ClAnnounce`");
            Packet("null`frank`10.77.0.9`_ClAnnounce`");
            Assert.True(Until(() => Online().Contains("frank")));
            Assert.DoesNotContain("self", Online().Cast<string>());

            int count = (int)Net("ClientCount");
            Packet("null`erin`10.77.0.9`_ClCountRes`");
            // Each "_ClCountRes" adds one to ClientCount; with a count of 3, one more reply makes
            // it 4.
            Assert.True(Until(() => (int)Net("ClientCount") == count + 1));
            Packet("null`gina`10.77.0.9`_ClCount`");
            // A "_ClCount" request resets ClientCount to 1, whatever it was before.
            Assert.True(Until(() => (int)Net("ClientCount") == 1));
        }

        /// <summary>Answers each count request that the form receives, as another client named erin would.</summary>
        static void Erin(object source, string[] packet)
        {
            // The signature matches net's recieved event; index 3 is the command field of the
            // packet as split.
            if (packet.Length > 4 && packet[3] == "_ClCount")
            {
                Packet("null`erin`10.77.0.9`_ClCountRes`");
            }
        }

        [Fact]
        public void Job06Refresh()
        {
            object net = Get(form, "net");
            EventInfo recieved = net.GetType().GetEvent("recieved");
            Delegate erin = Delegate.CreateDelegate(recieved.EventHandlerType, typeof(Jobs).GetMethod("Erin", All));
            // Hooking Erin to net's event imitates a second client that answers the refresh
            // request.
            recieved.AddEventHandler(net, erin);
            Online().Add("zed");
            Control<ToolStripSplitButton>("toolStripSplitButton1").PerformButtonClick();
            // Refresh drops stale entries such as "zed". Afterwards the list and the count hold
            // just the form itself and Erin: two entries and a count of 2.
            bool answered = Until(() => Online().Count == 2 && (int)Net("ClientCount") == 2);
            // The handler is removed before the asserts, so later jobs get no answers from Erin
            // even when this job fails.
            recieved.RemoveEventHandler(net, erin);
            Assert.True(answered);
            Assert.Contains(Form1.getName(), Online().Cast<string>());
            Assert.Contains("erin", Online().Cast<string>());
        }

        static priChat[] Private(string with)
        {
            // Closed windows can leave null slots in pri_chat, so those are skipped.
            return form.pri_chat.Where(p => p != null && p.chatWith == with).ToArray();
        }

        static string Said(priChat window)
        {
            return ((RichTextBox)Get(window, "chat_out")).Text;
        }

        [Fact]
        public void Job07PrivateChat()
        {
            string me = Form1.getName();
            Packet("psst`hank`10.77.0.9`" + me + "`");
            // A packet whose fourth field is the form's own name opens a private window titled
            // after its sender.
            Assert.True(Until(() => Private("hank").Length == 1 && Said(Private("hank")[0]).Contains("hank : \n  psst")));
            Assert.Equal("Private Chat: hank", Private("hank")[0].Text);
            Packet("again`hank`10.77.0.9`" + me + "`");
            Assert.True(Until(() => Said(Private("hank")[0]).StartsWith("\nhank : \n  again")));
            // A second message from the same sender goes into the existing window instead of
            // opening another.
            Assert.Single(Private("hank"));

            // A chat with oneself: the packet sent from the window comes back and lands in it.
            ListBox list = Control<ListBox>("chat_list");
            list.SelectedItem = me;
            // Double-clicking a selected name in the list opens a private window with that person,
            // here the form itself.
            Call(form, "chat_list_MouseDoubleClick", list, new MouseEventArgs(MouseButtons.Left, 2, 0, 0, 0));
            priChat self = Private(me).Single();
            ((RichTextBox)Get(self, "chat_in")).Text = "note`cut";
            ((Button)Get(self, "chat_send")).PerformClick();
            // The local echo uses "name :" without the space before the newline and keeps the
            // backtick text whole.
            Assert.StartsWith("\n" + me + " :\n  note`cut", Said(self));
            // The copy that comes back over the network is cut at the backtick and lands above the
            // local echo.
            Assert.True(Until(() => Said(self).StartsWith("\n" + me + " : \n  note\n" + me + " :\n  note`cut")));

            priChat closed = Private("hank")[0];
            closed.Close();
            // Closing a window removes it from pri_chat and detaches it from Form1's static
            // recieved event.
            Assert.Empty(Private("hank"));
            Delegate handlers = (Delegate)typeof(Form1).GetField("recieved", All).GetValue(null);
            Assert.DoesNotContain(closed, handlers.GetInvocationList().Select(d => d.Target));
            Packet("back`hank`10.77.0.9`" + me + "`");
            // A later message from the same sender opens a new window and does not reach the
            // self-chat window.
            Assert.True(Until(() => Private("hank").Length == 1 && Said(Private("hank")[0]).Contains("back")));
            Assert.DoesNotContain("back", Said(self));
        }

        [Fact]
        public void Job08FontSize()
        {
            TextBox size = Control<TextBox>("fontsize");
            // Changing the text applies the new size at once, to both chat_output and Form1.size.
            size.Text = "20";
            Assert.Equal(20f, Control<RichTextBox>("chat_output").Font.Size);
            Assert.Equal(20f, Form1.size);
            // A size of 0 raises an Error. The box and Form1.size then return to 14.25, not to the
            // 20 set just before.
            Assert.Equal(new[] { "Error" }, Dialogs(() => size.Text = "0"));
            Assert.Equal("14.25", size.Text);
            Assert.Equal(14.25f, Form1.size);
        }

        [Fact]
        public void Job09Transparency()
        {
            TrackBar slider = Control<TrackBar>("trackBar1");
            slider.Value = 20;
            // Setting Value in code raises no Scroll event, so the handler is called directly. A
            // value of 20 gives an opacity of 0.4.
            Call(form, "trackBar1_Scroll", slider, EventArgs.Empty);
            Assert.Equal(0.4, form.Opacity, 3);
        }

        [Fact]
        public void Job10Options()
        {
            Form box = Control<Form>("options");
            // Opening the box fills name_box with the current nickname through its VisibleChanged
            // handler.
            Control<ToolStripMenuItem>("optionsToolStripMenuItem").PerformClick();
            TextBox name = (TextBox)Get(box, "name_box");
            Assert.True(box.Visible);
            Assert.Equal(Form1.getName(), name.Text);
            name.Text = "ivy";
            ((Button)Get(box, "ok_button")).PerformClick();
            Assert.False(box.Visible);
            Assert.Equal("ivy", Form1.getName());
            Assert.Equal("ivy", OptionsFile()[0]);
            Control<RichTextBox>("chat_input").Text = "renamed";
            Control<Button>("button1").PerformClick();
            Assert.True(Until(() => Output().StartsWith("\nivy : \n  renamed")));

            Control<ToolStripMenuItem>("optionsToolStripMenuItem").PerformClick();
            // Close is cancelled and the box is only hidden, so the menu shows the same undisposed
            // instance again.
            box.Close();
            Control<ToolStripMenuItem>("optionsToolStripMenuItem").PerformClick();
            Assert.True(box.Visible && !box.IsDisposed);
            box.Hide();
        }

        [Fact]
        public void Job11About()
        {
            Form box = Control<Form>("about");
            Control<ToolStripMenuItem>("aboutToolStripMenuItem").PerformClick();
            Assert.True(box.Visible);
            // Both labels are set from the assembly's product attribute and version when the box
            // is built.
            Assert.Equal("SlackerChat", ((Label)Get(box, "product_label")).Text);
            Assert.Equal("Version " + typeof(Form1).Assembly.GetName().Version, ((Label)Get(box, "version_label")).Text);
            ((Button)Get(box, "ok_button")).PerformClick();
            Assert.False(box.Visible);
            box.Show();
            // As with the options box, closing only hides, so the menu can show the box once more.
            box.Close();
            Control<ToolStripMenuItem>("aboutToolStripMenuItem").PerformClick();
            Assert.True(box.Visible && !box.IsDisposed);
            box.Hide();
        }

        [Fact]
        public void Job12Exit()
        {
            Form1.setName("jo");
            Control<TextBox>("fontsize").Text = "16";
            // Exit writes the current name and font size to options.dat, so the file holds "jo"
            // and "16".
            Control<ToolStripMenuItem>("exitToolStripMenuItem").PerformClick();
            Assert.Equal(new[] { "jo", "16" }, OptionsFile());
            // The listener thread must end within five seconds of exit. This job runs last so that
            // no earlier job loses the listener.
            Assert.True(((Thread)Net("ListenThread")).Join(5000));
        }
    }
}
