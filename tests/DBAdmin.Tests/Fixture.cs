/*
 * Builds a throwaway server folder and program folder for each test and drives the program's
 * WinForms UI from a test thread. Every UI action goes through OnUi, which queues it to the one
 * STA thread, waits for it and rethrows its exception on the test thread. Run creates the
 * program's container and main window on that thread and then runs the test body there. While the
 * body is blocked in a modal dialog, the shared timer hands each new dialog to the next queued
 * step and logs it in Shown. After the body ends, Run fails if any step was left over or any
 * dialog was marked with "!". Database helpers open a fresh Session for each call, so no
 * connection stays open.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Autofac;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using SqlServerStandIn;
using VELVORA.Core.Commands;
using VELVORA.DBAdmin;
using Xunit;

// One program folder (the working directory) and one UI thread: the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DBAdmin.Tests
{
    /// <summary>
    /// Each test gets a stand-in server folder with the sample database and a program folder holding
    /// GEOBüro.udl (the working directory). Run starts the program as Program.BuildContainer joins it,
    /// on the one STA UI thread; a timer there answers the modal dialogs in the order scripted
    /// (Answer, Text, Pick, Folder, Step) and records what each showed in Shown.
    /// </summary>
    public abstract class Fixture : IDisposable
    {
        protected const string Db = "GEObüro";
        /// <summary>
        /// Actions are consumed one at a time, in the order added, by the single STA thread started
        /// in the static constructor.
        /// </summary>
        private static readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        /// <summary>
        /// Dialogs already handed to a step, so that one still open after its step is not answered
        /// twice; Tick prunes them once closed or hidden.
        /// </summary>
        private static readonly HashSet<Form> answered = new HashSet<Form>();
        /// <summary>
        /// Created on the first Run and never stopped, so it keeps ticking across tests; while
        /// current is null it does nothing.
        /// </summary>
        private static System.Windows.Forms.Timer timer;
        /// <summary>
        /// The fixture whose script and Shown the timer uses; set by Run and cleared by Dispose.
        /// </summary>
        private static Fixture current;
        /// <summary>
        /// Name of the test method in progress, used only by the ProcessExit message.
        /// </summary>
        private static string running;
        private readonly Queue<Action<Form>> script = new Queue<Action<Form>>();
        protected readonly List<string> Shown = new List<string>();
        protected readonly string Root, Server, Prog, Udl;
        protected IContainer Container;
        protected MainForm Form;
        protected IMainViewModel Vm;

        static Fixture()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in work.GetConsumingEnumerable()) action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // MainViewModel ends the process with exit code 0 when it cannot list the databases
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
            {
                if (running != null) Console.Error.WriteLine("The program ended the process during " + running);
            };
        }

        protected Fixture()
        {
            Root = Path.Combine(Path.GetTempPath(), "dbadmin-tests", Guid.NewGuid().ToString("N"));
            Server = Dir("server");
            Prog = Dir("prog");
            // The Session opened for master creates master.mdf in the new server folder before the
            // script runs.
            Sql("master", File.ReadAllText(Bin("geobuero.sql")));
            // as start.sh: the settings' paths point at the program folder
            Sql(Db, "UPDATE GBParameter SET Wert = REPLACE(Wert, 'C:\\GEObuero', ?) WHERE Name = 'GBEinstellungen'", Prog);
            Udl = WriteUdl(Path.Combine(Prog, "GEOBüro.udl"), Server);
            Environment.CurrentDirectory = Prog;
            Environment.SetEnvironmentVariable("Temp", Dir("temp"));
        }

        public void Dispose()
        {
            // Forms are disposed on the thread that created them, and clearing current stops the
            // timer from answering dialogs while no test runs.
            OnUi(() =>
            {
                Form?.Dispose();
                Container?.Dispose();
                current = null;
            });
            // Moves the working directory out of Root before Root is deleted; a folder that cannot
            // be deleted is left in the temp folder.
            Environment.CurrentDirectory = Path.GetTempPath();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        /// <summary>Starts the program, shows its window, accepts the .udl (unless told not to) and runs body; every scripted answer must be used.</summary>
        protected void Run(Action body, bool accept = true)
        {
            // Frame 1 is the method that called Run, which is the test method.
            running = GetType().Name + "." + new StackFrame(1).GetMethod().Name;
            try
            {
                // The body runs on the UI thread, and a modal dialog it opens blocks there in its
                // own message loop, where the timer's ticks still arrive and answer it.
                OnUi(() =>
                {
                    current = this;
                    if (timer == null)
                    {
                        timer = new System.Windows.Forms.Timer { Interval = 50 };
                        timer.Tick += (s, e) => Tick();
                        timer.Start();
                    }
                    Container = Program.BuildContainer();
                    Form = Container.Resolve<MainForm>();
                    Vm = Container.Resolve<IMainViewModel>();
                    Form.Show();
                    if (accept) Do(Vm.AcceptUdlCommand);
                    body();
                });
            }
            finally
            {
                running = null;
            }
            // Fail entries start with "!", so this also catches unexpected dialogs and failed
            // steps; the message lists every dialog seen.
            Assert.True(script.Count == 0 && !Shown.Any(s => s.StartsWith("!")), "Dialoge:\n" + string.Join("\n", Shown));
        }

        private static void OnUi(Action action)
        {
            ExceptionDispatchInfo error = null;
            var done = new ManualResetEventSlim();
            work.Add(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
                done.Set();
            });
            // After a timeout the action may still run later on the UI thread. Otherwise its
            // exception is rethrown with its original stack trace.
            Assert.True(done.Wait(TimeSpan.FromMinutes(3)), "UI thread hangs");
            error?.Throw();
        }

        private static void Tick()
        {
            answered.RemoveWhere(f => f.IsDisposed || !f.Visible);
            // OpenForms lists forms in the order they were opened, so the newest unanswered modal
            // dialog is taken, one per tick.
            var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
            if (form == null || current == null) return;
            answered.Add(form);
            // Logs the title and all direct label texts; for example a dialog titled "Backup" with
            // the label "Done." gives "Backup: Done.".
            current.Shown.Add(form.Text + ": " + string.Join(" ", form.Controls.OfType<Label>().Select(l => l.Text)));
            try
            {
                // An unexpected dialog is closed and logged with "!", which makes Run's final
                // assertion fail.
                if (current.script.Count == 0) Fail(form, "unexpected dialog");
                else current.script.Dequeue()(form);
            }
            catch (Exception e)
            {
                // A step that throws, for example because the dialog has no TextBox, is logged the
                // same way and its dialog is closed.
                Fail(form, e.Message);
            }
        }

        private static void Fail(Form form, string why)
        {
            current.Shown.Add("! " + why);
            // Closing the dialog ends its modal loop, so the program continues instead of hanging.
            form.Close();
        }

        public Fixture Step(Action<Form> step)
        {
            script.Enqueue(step);
            return this;
        }

        /// <summary>Clicks the button with this text, one dialog per text.</summary>
        public Fixture Answer(params string[] buttons)
        {
            // Each text is a step of its own, so Answer("Yes", "OK") answers two dialogs in turn.
            foreach (var text in buttons) Step(f => Click(f, text));
            return this;
        }

        public Fixture Text(string text) => Step(f =>
        {
            // The first TextBox in depth-first order over the dialog's controls.
            All<TextBox>(f).First().Text = text;
            Click(f, "OK");
        });

        /// <summary>Mono's OpenFileDialog: the file name box, then Open.</summary>
        public Fixture Pick(string path) => Step(f =>
        {
            All<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            Click(f, "Open");
        });

        /// <summary>Mono's FolderBrowserDialog: its form holds the dialog in the field "owner"; OK returns SelectedPath.</summary>
        public Fixture Folder(string path) => Step(f =>
        {
            var dialog = (FolderBrowserDialog)f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
            dialog.SelectedPath = path;
            Click(f, "OK");
        });

        protected static void Click(Form form, string text)
        {
            var button = All<Button>(form).FirstOrDefault(b => b.Text == text);
            // Logging the failure and closing the dialog, instead of throwing, lets the test go on
            // and fail in Run's assertion.
            if (button == null) Fail(form, "no button " + text);
            else button.PerformClick();
        }

        /// <summary>Clicks a button of the main window (or of one of its tabs), its tab selected first.</summary>
        protected void Press(string text, Control within = null)
        {
            // Throws if no such button exists; the exception reaches the test through OnUi.
            var button = All<Button>(within ?? Form).First(b => b.Text == text);
            for (Control c = button; c != null; c = c.Parent)
            {
                // Selects every enclosing tab page, from the button outward, so the button is on
                // the visible tab when clicked.
                if (c is TabPage page) ((TabControl)page.Parent).SelectedTab = page;
            }
            button.PerformClick();
        }

        protected static void Press(ButtonEdit edit, ButtonPredefines kind) => edit.PerformClick(edit.Properties.Buttons.First(b => b.Kind == kind));

        /// <summary>
        /// LookUpEdit derives from ButtonEdit, so the lookup controls are skipped to reach the
        /// first plain button edit.
        /// </summary>
        protected ButtonEdit UdlEdit() => All<ButtonEdit>(Form).First(e => !(e is LookUpEdit));

        protected static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            // Pre-order, depth-first: a control comes before its children.
            foreach (Control c in parent.Controls)
            {
                if (c is T t) yield return t;
                foreach (var x in All<T>(c)) yield return x;
            }
        }

        protected static void Do(DefaultCommand command)
        {
            Assert.True(command.CanExecute(), "command disabled");
            command.Execute();
        }

        protected bool Saw(string text) => Shown.Any(s => s.Contains(text));

        protected string Dir(params string[] parts)
        {
            var dir = Path.Combine(new[] { Root }.Concat(parts).ToArray());
            Directory.CreateDirectory(dir);
            return dir;
        }

        protected static string Bin(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);

        protected static string WriteUdl(string path, string server, string db = Db)
        {
            // Encoding.Unicode writes UTF-16 with a byte order mark, and Data Source names the
            // server folder.
            File.WriteAllText(path, "[oledb]\r\n; Everything after this line is an OLE DB initstring\r\n" +
                "Provider=SQLOLEDB.1;Integrated Security=SSPI;Persist Security Info=False;Initial Catalog=" + db + ";Data Source=" + server + "\r\n", Encoding.Unicode);
            return path;
        }

        /// <summary>Runs T-SQL on the stand-in server, as sqlcmd would.</summary>
        protected List<DataTable> Sql(string db, string sql, params object[] args)
        {
            using (var session = new Session(Server, db))
            {
                return session.Run(sql, args);
            }
        }

        /// <summary>
        /// Takes the first column of the first row of the first result set, or null when that set
        /// has no rows.
        /// </summary>
        protected object Scalar(string sql, params object[] args) => Sql(Db, sql, args)[0].Rows.Cast<DataRow>().Select(r => r[0]).FirstOrDefault();

        /// <summary>
        /// A null result converts to 0.
        /// </summary>
        protected int Count(string sql, params object[] args) => Convert.ToInt32(Scalar(sql, args));

        protected byte[] Data(int id) => (byte[])Scalar("SELECT _FSDaten FROM GBDokumentInfo WHERE ID = ?", id);

        /// <summary>
        /// In SQL Server, ids 1 to 4 are the system databases, so only user databases are listed.
        /// </summary>
        protected string[] Databases() => Sql("master", "SELECT name FROM sys.databases WHERE database_id > 4 ORDER BY name")[0]
            .Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();

        /// <summary>Restores a backup file as the database Pruef.</summary>
        protected void Restore(string bak, string name = "Pruef") => Sql("master", $"RESTORE DATABASE [{name}] FROM DISK = ?", bak);

        /// <summary>Starts a stand-in receiver (stubs/*.py) and waits until it listens.</summary>
        protected static Process Receiver(string script, int port, string folder)
        {
            // Needs python3 on the PATH; the script gets the port and the folder as its arguments.
            var process = Process.Start(new ProcessStartInfo("python3", $"\"{Bin(script)}\" {port} \"{folder}\"") { UseShellExecute = false });
            // Up to 100 tries, 100 ms apart, which allows about ten seconds for the receiver to
            // start.
            for (var i = 0; i < 100; i++)
            {
                try
                {
                    // A connection that succeeds shows the receiver is listening, and the client
                    // is closed at once.
                    using (new TcpClient("127.0.0.1", port)) return process;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // The receiver is killed before the timeout is reported, so no process is left
            // running.
            Stop(process);
            throw new TimeoutException(script);
        }

        protected static void Stop(Process process)
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
