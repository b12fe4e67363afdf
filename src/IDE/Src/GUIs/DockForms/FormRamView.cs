using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 停靠的RAM窗口，内部放主窗口的RamBank0Form
    /// </summary>
    public class FormRamView : Form
    {
        public FormRamView(FormMain f)
        {
            this.SuspendLayout();
            Form ramBank = f.RamBank0Form;
            this.Text = ramBank.Text;
            this.ClientSize = new Size(500, 400);
            this.ShowInTaskbar = false;

            ramBank.TopLevel = false;
            ramBank.FormBorderStyle = FormBorderStyle.None;
            ramBank.Dock = DockStyle.Fill;
            this.Controls.Add(ramBank);
            ramBank.Visible = true;
            this.ResumeLayout(false);
        }
    }
}
