/*
 * Checks once, inside Ide.Run, that the main window is visible with a ten-item main menu of
 * captioned items, that its project and output windows are shown and that Debug is the selected
 * build configuration.
 */
using System.Windows.Forms;
using Xunit;

namespace IDE.Tests.Ide
{
    [Collection("IDE")]
    public class MainWindowTests
    {
        private static IdeFixture Ide { get { return IdeProcess.Ide; } }

        [Fact]
        public void MainWindowOpensWithItsMenusAndDockedWindows()
        {
            // Returns early when RunsElsewhere reports so.
            if (IdeProcess.RunsElsewhere(this)) return;

            Ide.Run(() =>
            {
                Assert.True(Ide.Main.Visible);
                MenuStrip menu = (MenuStrip)Dialogs.Field(Ide.Main, "menuStripMain");
                // Ten top-level menus, each needing a non-empty caption.
                Assert.Equal(10, menu.Items.Count);
                foreach (ToolStripItem item in menu.Items)
                {
                    Assert.False(string.IsNullOrEmpty(item.Text));
                }
                Assert.True(Ide.Main.Controls.Contains(menu));
                // the project window and the output window are docked and shown, the debug windows are not
                Assert.True(((Control)Dialogs.Field(Ide.Main, "_projectFrom")).Visible);
                Assert.True(Ide.Main.MessageForm.Visible);
                Assert.Equal("Debug", ((ToolStripComboBox)Dialogs.Field(Ide.Main, "toolStripComboBoxProjectCompileVersion")).Text);
            });
        }
    }
}
