using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace IDE.Tests.Ide
{
    // The IDE's tests share its program folder (app_settings.xml, the chip files): they run one after another.
    // Each makes its own IdeFixture in its own process (IdeProcess), none in the test host.
    [CollectionDefinition("IDE")]
    public class IdeCollection { }

    /// <summary>
    /// Starts the IDE as IDE.exe does (Program.mainForm = new FormMain(), Application.Run) on a thread of its own, and runs
    /// each test step on that thread with Run. Modal dialogs that the step opens are answered by Dialogs.
    /// </summary>
    public sealed class IdeFixture : IDisposable
    {
        private readonly Thread _ui;

        /// <summary>A folder of this test run for the projects and files the tests make.</summary>
        public string Work { get; private set; }

        public FormMain Main { get { return Program.mainForm; } }

        public IdeFixture()
        {
            Work = Path.Combine(Path.GetTempPath(), "ide-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Work);
            // the program folder of the IDE under test is this test's output folder, which holds the shipped data;
            // each test starts from the shipped settings
            File.Copy(Path.Combine(SourceFolder, "app_settings.xml"), Path.Combine(Application.StartupPath, "app_settings.xml"), true);
            AppSettingsLoader.SetProperty("picc-path", Path.Combine(SourceFolder, "bin", Configuration, "net48", "picc"));

            ManualResetEvent shown = new ManualResetEvent(false);
            Exception failure = null;
            _ui = new Thread(() =>
            {
                try
                {
                    Program.mainForm = new FormMain();
                    Dialogs.Start();
                    Program.mainForm.Shown += (s, e) => shown.Set();
                    Application.Run(Program.mainForm);
                }
                catch (Exception ex)
                {
                    failure = ex;
                    shown.Set();
                }
            });
            _ui.SetApartmentState(ApartmentState.STA);
            _ui.IsBackground = true;
            _ui.Start();
            if (!shown.WaitOne(60000) || failure != null)
            {
                throw new Exception("the IDE did not start", failure);
            }
        }

        /// <summary>src/IDE, whose output folder also holds the compiler stand-in (picc/bin/picc.exe).</summary>
        public static string SourceFolder
        {
            get { return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../src/IDE")); }
        }

        private static string Configuration
        {
            get { return new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory).Parent.Name; }
        }

        public void Run(Action step)
        {
            Main.Invoke(step);
        }

        public T Run<T>(Func<T> step)
        {
            return (T)Main.Invoke(step);
        }

        /// <summary>Clicks a menu item or tool button of the main window, named as its field in FormMain.Designer.cs.</summary>
        public void Click(string item)
        {
            Run(() => ((ToolStripItem)Dialogs.Field(Main, item)).PerformClick());
        }

        /// <summary>A control or other private member of the main window.</summary>
        public T Get<T>(string field)
        {
            return Run(() => (T)Dialogs.Field(Main, field));
        }

        /// <summary>Waits, while the IDE's message loop goes on, until the condition (checked on the IDE's thread) holds.</summary>
        public void WaitFor(Func<bool> condition, int milliseconds = 30000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!Run(condition))
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("condition not met in time");
                }
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            try
            {
                // disposed on its own thread: at exit Mono would finalize the window's controls on another and fail
                Run(() => Main.Dispose());
            }
            catch (Exception)
            {
            }
            try
            {
                Directory.Delete(Work, true);
            }
            catch (Exception)
            {
            }
        }
    }
}
