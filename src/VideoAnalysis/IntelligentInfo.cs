/*
 * Editable record of one camera's analysis setting. The camera and the algorithm type are fixed at
 * construction, while the run status and the algorithm ID can change later. GeneralHelper uses the
 * camera together with AnalysisID to find or remove the matching CameraAnalysis entry.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;

namespace VideoAnalysis
{
    /// <summary>
    /// 相机智能分析功能
    /// </summary>
    public class IntelligentInfo : EditableObject
    {
        private CameraDevice m_CameraDevice;

        /// <summary>
        /// 相机
        /// </summary>     
        public CameraDevice CameraDevice
        {
            get { return m_CameraDevice; }
        }

        /// <summary>
        /// Starts empty, but the constructor always overwrites it, so it holds whatever string was
        /// passed, null included.
        /// </summary>
        private string m_AnalysisType = string.Empty;

        /// <summary>
        /// 智能分析算法类型
        /// </summary>   
        public string AnalysisType
        {
            get { return m_AnalysisType; }
        }
        
        private AnalysisStatus m_AnalysisStatus;

        /// <summary>
        /// 视频分析的状态
        /// </summary>
        public AnalysisStatus AnalysisStatus
        {
            get
            {
                return m_AnalysisStatus;
            }
            set
            {
                // Stores the value only when it differs; this setter raises no notification of its
                // own.
                if (value != m_AnalysisStatus)
                {
                    m_AnalysisStatus = value;
                }
            }
        }

        private string m_AnalysisID = string.Empty;

        /// <summary>
        /// 智能视频分析算法ID
        /// </summary>
        public string AnalysisID
        {
            get { return m_AnalysisID; }
            // Changing the ID changes which CameraAnalysis GeneralHelper matches for this record.
            set { m_AnalysisID = value; }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="cd">相机设备</param>
        /// <param name="analysisType">分析类型</param>
        /// <param name="analysisStatus">分析状态</param>
        /// <param name="analysisID">分析算法ID</param>
        public IntelligentInfo(CameraDevice cd, string analysisType, AnalysisStatus analysisStatus, string analysisID)
        {
            this.m_CameraDevice = cd;
            this.m_AnalysisType = analysisType;
            this.m_AnalysisStatus = analysisStatus;
            this.m_AnalysisID = analysisID;           
        }
    }  
}
