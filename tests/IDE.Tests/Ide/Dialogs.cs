using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace IDE.Tests.Ide
{
    /// <summary>
    /// Answers the modal dialogs the IDE opens, as a user would: a timer on the IDE's thread (it also ticks inside a
    /// dialog's own message loop) hands the topmost modal form to the next expected answer, or, for a message box that
    /// no answer expects, presses its first button. The text of every message box is kept in Seen.
    /// </summary>
    public static class Dialogs
    {
        private static readonly Queue<Func<Form, bool>> _expected = new Queue<Func<Form, bool>>();
        private static Timer _timer;

        public static List<string> Seen { get; private set; }

        /// <summary>What to do with a dialog no expected answer takes (null: a message box gets its first button).</summary>
        public static Func<Form, bool> Default { get; set; }

        public static void Start()
        {
            Seen = new List<string>();
            _timer = new Timer();
            _timer.Interval = 100;
            _timer.Tick += Tick;
            _timer.Start();
        }

        /// <summary>The next modal dialog gets this answer (answers are used in the order they were given).</summary>
        public static void Expect(Func<Form, bool> answer)
        {
            lock (_expected)
            {
                _expected.Enqueue(answer);
            }
        }

        public static int Pending
        {
            get { lock (_expected) { return _expected.Count; } }
        }

        /// <summary>The last message box text seen, or "".</summary>
        public static string LastMessage
        {
            get { return Seen.Count > 0 ? Seen[Seen.Count - 1] : ""; }
        }

        private static void Tick(object sender, EventArgs e)
        {
            Form top = null;
            foreach (Form f in Application.OpenForms)
            {
                if (f.Modal && f.Visible)
                {
                    top = f;
                }
            }
            if (top == null)
            {
                return;
            }
            _timer.Stop();
            try
            {
                Func<Form, bool> answer = null;
                lock (_expected)
                {
                    if (_expected.Count > 0)
                    {
                        answer = _expected.Peek();
                    }
                }
                if (answer != null && answer(top))
                {
                    lock (_expected)
                    {
                        _expected.Dequeue();
                    }
                }
                else if (Default == null || !Default(top))
                {
                    Answer(DialogResult.OK)(top);
                }
            }
            finally
            {
                _timer.Start();
            }
        }

        private static bool IsMessageBox(Form f)
        {
            return f.GetType().Name == "MessageBoxForm";
        }

        /// <summary>Answers a message box with the button of this result (the first button if it has none).</summary>
        public static Func<Form, bool> Answer(DialogResult result)
        {
            return f =>
            {
                if (!IsMessageBox(f))
                {
                    return false;
                }
                Seen.Add((string)Field(f, "msgbox_text"));
                Button[] buttons = (Button[])Field(f, "buttons");
                foreach (Button b in buttons)
                {
                    // Mono's message box buttons carry no or wrong results (its No button has Cancel): their text names it
                    if (b != null && b.Text == result.ToString())
                    {
                        b.PerformClick();
                        return true;
                    }
                }
                buttons[0].PerformClick();
                return true;
            };
        }

        /// <summary>Answers an open or save file dialog with these files.</summary>
        public static Func<Form, bool> Files(params string[] paths)
        {
            return f =>
            {
                FileDialog dlg = Field(f, "owner") as FileDialog;
                if (dlg == null)
                {
                    return false;
                }
                Seen.Add("file dialog: " + dlg.Filter);
                typeof(FileDialog).GetField("fileNames", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dlg, paths);
                // Mono's file dialog turns a close that did not come from its own Open/Save button into Cancel
                typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dlg, true);
                f.DialogResult = DialogResult.OK;
                return true;
            };
        }

        /// <summary>Answers a folder picker with this folder.</summary>
        public static Func<Form, bool> Folder(string path)
        {
            return f =>
            {
                FolderBrowserDialog dlg = Field(f, "owner") as FolderBrowserDialog;
                if (dlg == null)
                {
                    return false;
                }
                dlg.SelectedPath = path;
                f.DialogResult = DialogResult.OK;
                return true;
            };
        }

        /// <summary>Answers one of the IDE's own dialogs: fill sets its fields, then its OK (Cancel) button is pressed,
        /// or it closes with result when it has no such button.</summary>
        public static Func<Form, bool> Form<T>(Action<T> fill, DialogResult result = DialogResult.OK) where T : Form
        {
            return f =>
            {
                T dlg = f as T;
                if (dlg == null)
                {
                    return false;
                }
                if (fill != null)
                {
                    fill(dlg);
                }
                IButtonControl button = result == DialogResult.OK ? dlg.AcceptButton : result == DialogResult.Cancel ? dlg.CancelButton : null;
                if (button != null)
                {
                    button.PerformClick();
                }
                else
                {
                    dlg.DialogResult = result;
                }
                return true;
            };
        }

        /// <summary>A private field of an object (the IDE's dialogs keep their controls in private fields).</summary>
        public static object Field(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (fi != null)
                {
                    return fi.GetValue(o);
                }
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }
    }
}
