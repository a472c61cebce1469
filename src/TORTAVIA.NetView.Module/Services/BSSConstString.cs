/*
 * Holds the client version string "BSS", exposed as a read-only static property.
 */
namespace TORTAVIA.NetView.Module.Src.Services
{
    /// <summary>
    /// BSS配置常量
    /// </summary>
    public sealed class BSSConstString
    {
        #region BSS配置常量

        /// <summary>
        /// 客户端版本
        /// </summary>
        public static string ClientVersion
        {
            get
            {
                return "BSS";
            }
        }

        #endregion
    }
  
}
