using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 停靠的EEPROM窗口，内部放主窗口的EepromForm
    /// </summary>
    public class FormEepromView : Form
    {
        public FormEepromView(FormMain f)
        {
            this.SuspendLayout();
            Form eeprom = f.EepromForm;
            this.Text = eeprom.Text;
            this.ClientSize = new Size(500, 200);
            this.ShowInTaskbar = false;

            eeprom.TopLevel = false;
            eeprom.FormBorderStyle = FormBorderStyle.None;
            eeprom.Dock = DockStyle.Fill;
            this.Controls.Add(eeprom);
            eeprom.Visible = true;
            this.ResumeLayout(false);
        }
    }
}
