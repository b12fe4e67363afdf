/*
 * Gathers the main form's four watch forms into one dockable window. Each becomes a borderless
 * child filling its own tab, and the tabs run along the bottom in order 1 to 4.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IDE.Src.GUIs.DockForms
{
    /// <summary>
    /// 停靠的Watch窗口，四个Watch窗体各占一页
    /// </summary>
    public class FormWatchView : Form
    {
        private TabControl tabControlWatch;

        public FormWatchView(FormMain f)
        {
            this.tabControlWatch = new TabControl();
            this.tabControlWatch.SuspendLayout();
            this.SuspendLayout();

            this.tabControlWatch.Dock = DockStyle.Fill;
            this.tabControlWatch.Alignment = TabAlignment.Bottom;
            AddWatchPage(f.Watch1From);
            AddWatchPage(f.Watch2From);
            AddWatchPage(f.Watch3From);
            AddWatchPage(f.Watch4From);

            this.Text = "Watch窗口";
            this.ClientSize = new Size(400, 200);
            this.ShowInTaskbar = false;
            this.Controls.Add(this.tabControlWatch);
            this.tabControlWatch.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void AddWatchPage(Form watch)
        {
            // The tab title is taken from the form's Text when the page is added, so later title
            // changes do not reach the tab.
            TabPage page = new TabPage(watch.Text);
            // The form must stop being top-level before it can be placed inside the tab page.
            watch.TopLevel = false;
            watch.FormBorderStyle = FormBorderStyle.None;
            watch.Dock = DockStyle.Fill;
            page.Controls.Add(watch);
            watch.Visible = true;
            this.tabControlWatch.TabPages.Add(page);
        }
    }
}
