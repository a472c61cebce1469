/*
 * Four login phases numbered 0 to 3. Nine aliases collapse onto Logined and LOGIN_NONE onto
 * Logout, so InModifyMode compares equal to Logined.
 */
namespace TORTAVIA.NetView.Module
{
    public enum LoginState
    {
        Logining,
        Logined,
        Logoutting,
        Logout,

        // 其它模块使用的同义名称
        Normal = Logined,
        LoginSuccessful = Logined,
        LOGIN_SUCCESS = Logined,
        Login = Logined,
        Loged = Logined,
        Ready = Logined,
        Online = Logined,
        InModifyMode = Logined,
        已登录 = Logined,
        LOGIN_NONE = Logout
    }
}
