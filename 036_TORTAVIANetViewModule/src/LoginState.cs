namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// Values are implicit (0 to 3), so reordering members changes the numbers stored or compared.
    /// </summary>
    public enum LoginState
    {
        Logining,
        Logined,
        Logoutting,
        Logout
    }
}
