using TORTAVIA.NetView.Module;
using Xunit;

namespace NetView.Tests
{
    public class LoginTests
    {
        [Fact]
        public void CommandLineLoginLoadsTheDeviceTree()
        {
            Assert.True(App.WaitFor(() => ModuleManager.Instance.Context.LoginState == LoginState.Logined));
            Assert.True(App.Run(() => ModuleManager.Instance.RootOffice != null && ModuleManager.Instance.RootOffice.Items.Count > 0));
        }
    }
}
