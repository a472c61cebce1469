namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 模拟报警输入设备
    /// </summary>
    public class AIAccessDevice : CoderDevice
    {
    }
}
