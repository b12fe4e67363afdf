// Stand-in for the maker's writer program (Writer/Writer.exe in the IDE's program folder, started by the Open Writer
// tool button). It has no writer logic: it opens a small window that names itself and the folder it was started in.
using System;
using System.Windows.Forms;

namespace Writer
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "Writer (stand-in)", Width = 480, Height = 120 };
            form.Controls.Add(new Label { Text = "Writer stand-in, started in: " + Environment.CurrentDirectory, Dock = DockStyle.Fill });
            Application.Run(form);
        }
    }
}
