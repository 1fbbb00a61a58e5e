using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using MainForm = FoilPrint106.FoilPrint106;

namespace FoilPrint106.Tests
{
    /// <summary>
    /// The form as Program starts it, in a fresh working directory, shown under Xvfb and driven through its
    /// controls. A timer answers each modal dialog, so no test waits on one; the printer stand-in's stderr
    /// lines are caught, so a test reads what reached the printer.
    /// </summary>
    public sealed class FormHarness : IDisposable
    {
        public readonly WorkDir Dir = new WorkDir();
        public readonly MainForm Form;
        private readonly string logPath = Path.GetTempFileName();
        private readonly FileStream log;
        /// <summary>
        /// Descriptor 2 is duplicated before any redirect so that Dispose can put the original
        /// back.
        /// </summary>
        private readonly int savedStderr = dup(2);

        public FormHarness(Action<WorkDir> prepare = null)
        {
            // prepare runs before the form is built, so files it places are what the form's
            // constructor finds.
            prepare?.Invoke(Dir);
            // FileShare.ReadWrite lets PrinterLog open the file while this stream still holds it
            // for writing.
            log = new FileStream(logPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
            // On Linux this handle is the descriptor number. Redirecting before the form exists
            // sends every later write to descriptor 2 into the log, including writes from child
            // processes, which inherit it.
            dup2((int) log.SafeFileHandle.DangerousGetHandle(), 2);
            Form = new MainForm();
            Form.Show();
        }

        public string Status => Label("ToolStripStatusLabel1");

        public string State => Label("ToolStripStatusLabel2");

        /// <summary>What reached the printer: the stand-in's stderr lines so far.</summary>
        public string PrinterLog
        {
            get
            {
                using (var reader = new StreamReader(new FileStream(logPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Single throws when the name matches no control or more than one.
        /// </summary>
        public T Get<T>(string name) where T : Control => (T) Form.Controls.Find(name, true).Single();

        private string Label(string name) => Get<StatusStrip>("statusStrip").Items[name].Text;

        /// <summary>
        /// This runs the message loop on the calling thread, so the form's timers and events fire
        /// while waiting.
        /// </summary>
        public void PumpUntil(Func<bool> done, string what, int milliseconds = 5000)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.ElapsedMilliseconds > milliseconds)
                    throw new TimeoutException("waited for " + what);
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void Online() => PumpUntil(() => Status == "Status: Online", "Status: Online");

        /// <summary>
        /// Clicks a button. Each modal dialog it opens gets the next answer typed into its text or file name box
        /// (null: nothing typed) and is accepted. Returns the texts each dialog showed.
        /// </summary>
        public List<string> Click(string button, params string[] answers)
        {
            var seen = new List<string>();
            Form handled = null;
            Control box = null;
            string answer = null;
            var ticks = 0;
            // The timer belongs to this thread, and its ticks still arrive while PerformClick sits
            // in a modal dialog's own message loop.
            using (var timer = new System.Windows.Forms.Timer { Interval = 20 })
            {
                timer.Tick += (sender, e) =>
                {
                    var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != Form && f.Visible);
                    if (dialog != handled)
                    {
                        handled = dialog;
                        ticks = 0;
                        if (dialog == null) return;
                        // A dialog that is hidden and shown again counts as a new one and takes
                        // the next answer.
                        dialog.VisibleChanged += (s, a) => handled = null;   // shown again: a new answer
                        box = (Control) dialog.Controls.OfType<TextBox>().FirstOrDefault()
                              ?? dialog.Controls.OfType<ComboBox>().Where(c => c.GetType() == typeof(ComboBox)).Skip(1).FirstOrDefault();   // Mono's file dialog: file name
                        // Answers are consumed in the order the dialogs appear. Past the end,
                        // nothing is typed.
                        answer = seen.Count < answers.Length ? answers[seen.Count] : null;
                        seen.Add(Texts(dialog));
                    }
                    // The first attempt comes on tick 5 (about 100 ms at 20 ms per tick), then
                    // every 25 ticks (500 ms) while the dialog stays open.
                    if (dialog == null || ticks++ % 25 != 5) return;   // let it settle; try again while it stays open
                    var accept = All(dialog).OfType<Button>().FirstOrDefault(b => new[] { "OK", "Open", "Save" }.Contains(b.Text));
                    // After about 250 ticks (5 s), or when no accept button exists, the dialog is
                    // closed instead.
                    if (accept == null || ticks > 250)
                    {
                        dialog.Close();   // it will not take the answer: the test fails instead of waiting
                        return;
                    }
                    if (answer != null)
                        box.Text = answer;
                    accept.PerformClick();
                };
                timer.Start();
                Get<Button>(button).PerformClick();
            }
            // This lets anything the click posted run before returning.
            Application.DoEvents();
            return seen;
        }

        public List<string> LoadPicture(byte[] bmp)
        {
            var path = Path.Combine(Dir.Dir, "picture.bmp");
            File.WriteAllBytes(path, bmp);
            return Click("btnLoadPicture", path);
        }

        private static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>A dialog's title, its controls' texts, and the strings it holds (a message box paints its message).</summary>
        private static string Texts(Form dialog) =>
            string.Join("\n", new[] { dialog.Text }.Concat(All(dialog).Select(c => c.Text))
                .Concat(dialog.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                    .Where(f => f.FieldType == typeof(string)).Select(f => (string) f.GetValue(dialog))));

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Form.Close();
            Form.Dispose();
            Application.DoEvents();
            // The form is closed first so its last writes still land in the log. Stderr is then
            // restored before the log stream closes, so descriptor 2 never refers to a closed
            // file.
            dup2(savedStderr, 2);
            close(savedStderr);
            log.Dispose();
            File.Delete(logPath);
            Dir.Dispose();
        }

        [DllImport("libc")]
        private static extern int dup(int fd);

        [DllImport("libc")]
        private static extern int dup2(int fd, int fd2);

        [DllImport("libc")]
        private static extern int close(int fd);
    }
}
