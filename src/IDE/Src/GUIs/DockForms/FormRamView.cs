/*
 * Wraps an existing form as a borderless child that fills a dockable window and copies that form's
 * title. The RAM window uses height 400, and the EEPROM subclass passes 200.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 停靠的RAM窗口，内部放主窗口的RamBank0Form；FormEepromView用它放EepromForm
    /// </summary>
    public class FormRamView : Form
    {
        public FormRamView(FormMain f) : this(f.RamBank0Form, 400)
        {
        }

        protected FormRamView(Form form, int height)
        {
            this.SuspendLayout();
            this.Text = form.Text;
            this.ClientSize = new Size(500, height);
            this.ShowInTaskbar = false;

            // A form must stop being top-level before it can be added to another control's
            // Controls collection.
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            this.Controls.Add(form);
            form.Visible = true;
            this.ResumeLayout(false);
        }
    }

    /// <summary>
    /// 停靠的EEPROM窗口，内部放主窗口的EepromForm
    /// </summary>
    public class FormEepromView : FormRamView
    {
        public FormEepromView(FormMain f) : base(f.EepromForm, 200)
        {
        }
    }
}
