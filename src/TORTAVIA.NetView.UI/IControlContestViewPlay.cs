namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 实时视图的播放显示,可控并参与控制竞争的类型
    /// </summary>
    public interface IControlContestViewPlay : IControlableViewPlay
    {
    }
}
