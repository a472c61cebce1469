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
                Assert.Single(main.Controls.OfType<StatusStrip>());
                Assert.NotEmpty(main.Controls.OfType<ToolStripPanel>().Single().Controls.OfType<ToolStrip>());
            });
        }
    }
}
