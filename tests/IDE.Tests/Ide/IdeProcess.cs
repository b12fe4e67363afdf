using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace IDE.Tests.Ide
{
    /// <summary>
    /// Runs an IDE test in a process of its own (mono IDE.Tests.exe &lt;class&gt; &lt;method&gt;): the IDE reads its data from
    /// Application.StartupPath, the folder of the process's program, which under the test host is not this output folder.
    /// </summary>
    public static class IdeProcess
    {
        /// <summary>The IDE of this process, in the test's own process only.</summary>
        public static IdeFixture Ide { get; private set; }

        /// <summary>
        /// In the test host: runs the calling test in its own process and returns true (the caller then returns).
        /// In that process: returns false, and the caller goes on with its body.
        /// </summary>
        public static bool RunsElsewhere(object test, [CallerMemberName] string method = null)
        {
            if (Ide != null)
            {
                return false;
            }
            // the test host may run a shadow copy of this assembly: start the one in the output folder
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath));
            ProcessStartInfo psi = new ProcessStartInfo("mono", string.Format("--debug \"{0}\" {1} {2}", exe, test.GetType().FullName, method));
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.WorkingDirectory = Path.GetDirectoryName(exe);
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                System.Threading.Tasks.Task<string> err = p.StandardError.ReadToEndAsync();
                System.Threading.Tasks.Task<string> output = p.StandardOutput.ReadToEndAsync();
                if (!p.WaitForExit(240000))
                {
                    p.Kill();
                    throw new Exception("the test's IDE process did not end in time\n" + output.Result);
                }
                if (p.ExitCode != 0)
                {
                    throw new Exception(string.Format("{0}.{1} failed in its IDE process:\n{2}\n{3}", test.GetType().Name, method, output.Result, err.Result));
                }
            }
            return true;
        }

        /// <summary>The test's own process: starts the IDE, runs the one test method, exits 0 when it passed.</summary>
        public static int Main(string[] args)
        {
            try
            {
                Ide = new IdeFixture();
                Type type = Type.GetType(args[0], true);
                object test = Activator.CreateInstance(type);
                type.GetMethod(args[1]).Invoke(test, null);
                Ide.Dispose();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                Console.WriteLine((ex is TargetInvocationException && ex.InnerException != null ? ex.InnerException : ex).ToString());
                Console.WriteLine("dialogs seen: " + (Dialogs.Seen == null ? "" : string.Join(" | ", Dialogs.Seen)));
                Environment.Exit(1);
            }
            return 1;
        }
    }
}
