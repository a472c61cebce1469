using System.Collections.Generic;

namespace TORTAVIA.NetView.Module.Entity
{
    /// <summary>
    /// 可读取和保存运行参数的服务器
    /// </summary>
    public interface IRunningParams<T>
    {
        /// <summary>
        /// 从服务器读取运行参数
        /// </summary>
        IList<RunningParam<T>> GetRunningParams();

        /// <summary>
        /// 保存修改过的运行参数
        /// </summary>
        void SaveRunningParams(IList<RunningParam<T>> runningparams);
    }
}
