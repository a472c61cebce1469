/*
 * Checks, after startup, that the main window is visible with a System menu, at least one toolbar
 * and the 机构 tab among the side pads. It then waits until a status bar item ends with a colon
 * followed by the logged-in user.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NetView.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensMainWindowWithMenuToolbarAndStatusBar()
        {
            App.Run(() =>
            {
                Form main = App.MainForm;
                Assert.True(main.Visible);
                MenuStrip menu = main.Controls.OfType<MenuStrip>().Single();
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), i => i.Name == "System");
                Assert.NotEmpty(main.Controls.OfType<ToolStripPanel>().Single().Controls.OfType<ToolStrip>());
                // pads at the side, the user in the status bar
                Assert.Contains(main.Controls.OfType<SplitContainer>().Single().Panel1.Controls.OfType<TabControl>().Single().TabPages.Cast<TabPage>(), p => p.Text == "机构");
            });
            // The user item may appear later than the window, so it is polled.
            Assert.True(App.WaitFor(() => App.MainForm.Controls.OfType<StatusStrip>().Single().Items.Cast<ToolStripItem>().Any(i => i.Text.EndsWith(":" + App.User))));
        }
    }
}
