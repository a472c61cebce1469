using SearchAddIns.Core;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 一个摄像机的录像文件查询：55201 IE_RECORD_FILE_QUERY，属性 camera_id、begin_time、end_time、
    /// record_type（"0" 全部）、store_position（"0" 全部，"1" 中心存储，"2" 前端）；
    /// 应答表 IE_RECORD_FILE_QUERY_RES。
    /// </summary>
    public class FileConditions : ProtocolConditions
    {
        public const string ResultTable = "IE_RECORD_FILE_QUERY_RES";

        protected override string ProtocolID
        {
            get { return "55201"; }
        }

        protected override string NodeName
        {
            get { return "IE_RECORD_FILE_QUERY"; }
        }
    }
}
