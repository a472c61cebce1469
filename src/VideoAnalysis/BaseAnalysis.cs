/*
 * Base class for video analysis algorithms. Subclasses supply the mode, alarm type, ID, name, a
 * factory for new instances and a pointer to their parameter block. This class holds the region
 * corners, frame interval, drawing flag, native handle and run status. Each wrapper method makes
 * one VideoAnalysisDll call and returns its result code unchanged, with 0 meaning success.
 * Initialize, Pause, Resume and Uninitialize also switch AnalysisStatus between On and Off. The
 * methods use the handle argument they are given, not the Handle property. BeingConfiguredAnalysis
 * is a static slot for the algorithm and camera currently being edited.
 */
using System;
using TORTAVIA.NetView.Module.Configuration;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module.Extension.Description;

namespace VideoAnalysis
{
    /// <summary>
    /// 智能视频分析的抽象类(基类)
    /// </summary>
    public abstract class BaseAnalysis : IAnalysis
    {

        #region 三双击添加的属性
        /// <summary>
        /// A plain flag that callers set and read; the class itself never changes it.
        /// </summary>
        private bool isConfigured;
        /// <summary>
        /// 判断algorithm是否被创建
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                return isConfigured;
            }
            set
            {
                isConfigured = value;//判断algorithm是否被创建
            }
        }

        //重置全局变量数据
        public void ResetConfigDrawData()
        {
            // Clears only the four drawing values below; the [LocalSaved] corner properties keep
            // their values.
            x1 = 0;
            x2 = 0;
            y1 = 0;
            y2 = 0;
        }

        //绘图配置数据
        int x1, y1, x2, y2;
        /// <summary>
        /// Stores a drawn rectangle as two corner points. These four values are separate from
        /// XOfUpLeftPoint and the other saved corners, which are not updated here.
        /// </summary>
        public void SetGraphicsConfigData1(int x1, int y1, int x2, int y2)
        {
            this.x1 = x1;
            this.y1 = y1;
            this.x2 = x2;
            this.y2 = y2;
        }

        public int[] GetGraphicsConfigData1()
        {
            // A new array is returned on each call, in the order x1, y1, x2, y2. So
            // SetGraphicsConfigData1(10, 20, 30, 40) reads back as {10, 20, 30, 40}, and editing
            // the array leaves the stored values unchanged.
            int[] points = new int[4];
            points[0] = x1;
            points[1] = y1;
            points[2] = x2;
            points[3] = y2;
            return points;
        }

        #endregion

        /// <summary>
        /// 分析模式
        /// </summary>
        public abstract int Mode
        {
            get;
        }

        /// <summary>
        /// 报警类型
        /// </summary>
        public abstract int AlarmType
        {
            get;
        }

        /// <summary>
        /// 产生一个新的实例
        /// </summary>
        /// <returns></returns>
        public abstract IAnalysis GenerateNewInstance();

        /// <summary>
        /// 获取指向参数结构体的指针
        /// </summary>
        /// <returns></returns>
        public abstract IntPtr GetParamPointer();

        /// <summary>
        /// 算法的ID
        /// </summary>
        public abstract string ID
        {
            get;
        }

        /// <summary>
        /// 算法的名称
        /// </summary>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// The saved corners start at 0 and are stored as given; nothing here requires the up-left
        /// point to lie above and to the left of the bottom-right point.
        /// </summary>
        private int m_XOfUpLeftPoint = 0;//左上角点的X坐标             

        /// <summary>
        /// 左上角点的X坐标
        /// </summary>
        [LocalSaved]
        public int XOfUpLeftPoint
        {
            get
            {
                return m_XOfUpLeftPoint;
            }
            set
            {
                m_XOfUpLeftPoint = value;
            }
        }

        private int m_YOfUpLeftPoint = 0;//左上角点的Y坐标             

        /// <summary>
        /// 左上角点的Y坐标
        /// </summary>
        [LocalSaved]
        public int YOfUpLeftPoint
        {
            get
            {
                return m_YOfUpLeftPoint;
            }
            set
            {
                m_YOfUpLeftPoint = value;
            }
        }

        private int m_XOfBottomRightPoint = 0;//右下角点的X坐标             

        /// <summary>
        /// 右下角点的X坐标
        /// </summary>
        [LocalSaved]
        public int XOfBottomRightPoint
        {
            get
            {
                return m_XOfBottomRightPoint;
            }
            set
            {
                m_XOfBottomRightPoint = value;
            }
        }

        private int m_YOfBottomRightPoint = 0;//右下角点的Y坐标             

        /// <summary>
        /// 右下角点的Y坐标
        /// </summary>
        [LocalSaved]
        public int YOfBottomRightPoint
        {
            get
            {
                return m_YOfBottomRightPoint;
            }
            set
            {
                m_YOfBottomRightPoint = value;
            }
        }

        /// <summary>
        /// Stored as given; this class accepts zero and negative values.
        /// </summary>
        private int m_FrameInterval = 0;//帧间隔

        /// <summary>
        /// 帧间隔
        /// </summary>
        [LocalSaved]
        public int FrameInterval
        {
            get
            {
                return m_FrameInterval;
            }
            set
            {
                m_FrameInterval = value;
            }
        }

        /// <summary>
        /// Starts Off. The native wrappers below switch it when their calls return 0, and the
        /// setter lets callers set it directly.
        /// </summary>
        private AnalysisStatus m_AnalysisStatus = AnalysisStatus.Off;

        /// <summary>
        /// 分析的状态
        /// </summary>
        public AnalysisStatus AnalysisStatus
        {
            get
            {
                return m_AnalysisStatus;
            }
            set
            {
                if (value != m_AnalysisStatus)
                {
                    m_AnalysisStatus = value;
                }
            }
        }

        /// <summary>
        /// Drawing is on by default; GeneralHelper converts this enum to and from bool.
        /// </summary>
        private AnalysisDraw m_IsDrawInVideo = AnalysisDraw.Yes;

        /// <summary>
        /// 是否在视频上绘图
        /// </summary>
        [LocalSaved]
        public AnalysisDraw IsDrawInVideo
        {
            get
            {
                return m_IsDrawInVideo;
            }
            set
            {
                if (value != m_IsDrawInVideo)
                {
                    m_IsDrawInVideo = value;
                }
            }
        }

        /// <summary>
        /// 0 means no native instance. Uninitialize resets it to 0, and CreateObject does not set
        /// it, so callers store the handle themselves.
        /// </summary>
        private int m_Handle = 0;

        /// <summary>
        /// 算法模块实例对应的句柄
        /// </summary>
        public int Handle
        {
            get
            {
                return m_Handle;
            }
            set
            {
                if (value != m_Handle)
                {
                    m_Handle = value;
                }
            }
        }

        /// <summary>
        /// 非托管接口:启动视频分析
        /// </summary>
        public static int StartSvrModule()
        {
            // Static: it takes no handle and touches no instance state; the native result is
            // passed through.
            int result = VideoAnalysisDll.ZXVN_StartSvrModule();         
            return result;
        }

        /// <summary>
        /// 非托管接口:创建视频分析对象(创建视频分析算法模块实例)
        /// </summary>
        public int CreateObject(int mode)
        {
            // Passes the mode to native code and returns the result as it is; neither Handle nor
            // AnalysisStatus changes here.
            int result = VideoAnalysisDll.ZXVN_CreateObject(mode);         
            return result;
        }

        /// <summary>
        /// 非托管接口:设置视频分析参数
        /// </summary>     
        public int SetParams(int handle, IntPtr pStructure)
        {
            // Forwards the handle and the parameter-block pointer, such as one from
            // GetParamPointer, without changing instance state.
            int result = VideoAnalysisDll.ZXVN_SetParams(handle, pStructure);         
            return result;
        }

        /// <summary>
        /// 非托管接口：视频分析初始化
        /// </summary>
        public int Initialize(int handle)
        {
            int result = VideoAnalysisDll.ZXVN_Initialize(handle);
            // Only a return of 0 marks the analysis On; on any other result the status stays as it
            // was.
            if (result == 0)//初始化成功
                m_AnalysisStatus = AnalysisStatus.On;            
            return result;
        }

        /// <summary>
        /// 非托管接口：设置视频分析回调
        /// </summary>
        public int SetCallBack(int handle, int mode, Delegate callback)
        {
            // The cast needs a VideoAnalysisDll.AnalysisCallBack delegate, and any other delegate
            // type throws InvalidCastException before the native call. The caller must keep the
            // delegate referenced while native code may call it.
            int result = VideoAnalysisDll.ZXVN_SetCallBack(handle, mode, (VideoAnalysisDll.AnalysisCallBack)callback);         
            return result;
        }

        /// <summary>
        /// 非托管接口: 分析
        /// </summary>      
        /// <param name="handle">视频分析算法模块句柄</param>
        /// <param name="mode">视频流的格式</param>
        /// <param name="isDraw">是否绘画</param>
        /// <param name="pImage">视频源指针</param>
        /// <param name="size">源视频的大小</param>
        /// <param name="width">源视频的宽</param>
        /// <param name="height">源视频高</param>
        /// <returns>0:成功,非0代表:失败</returns>
        public int Analize(int handle, int mode, int isDraw, int pImage, int size, int width, int height)
        {
            // The image address arrives as a 32-bit int and goes straight to native code with the
            // size and dimensions; the status does not change.
            int result = VideoAnalysisDll.ZXVN_Analize(handle, mode, isDraw, pImage, size, width, height);         
            return result;
        }

        /// <summary>
        /// 非托管接口：暂停视频分析
        /// </summary>
        public int Pause(int handle)
        {
            int result = VideoAnalysisDll.ZXVN_PauseModule(handle);
            // A return of 0 sets the status to Off; on failure the status is unchanged.
            if (result == 0)
                m_AnalysisStatus = AnalysisStatus.Off;        
            return result;
        }

        /// <summary>        
        /// 非托管接口：恢复运行
        /// </summary>
        public int Resume(int handle)
        {
            int result = VideoAnalysisDll.ZXVN_ResumeModule(handle);
            // A return of 0 sets the status back to On.
            if (result == 0)
                m_AnalysisStatus = AnalysisStatus.On;          
            return result;
        }

        /// <summary>
        /// 非托管接口：视频分析实例去初始化
        /// </summary>
        public int Uninitialize(int handle)
        {
            int result = VideoAnalysisDll.ZXVN_Uninitialize(handle);
            // Handle is cleared before the result is checked, so it reads 0 even when the native
            // call fails; the status becomes Off only on success.
            Handle = 0;
            if (result == 0)
                m_AnalysisStatus = AnalysisStatus.Off;
            return result;
        }

        /// <summary>
        /// 非托管接口:停止视频分析
        /// </summary>
        public static int CloseSvrModule()
        {
            // Counterpart of StartSvrModule; it returns the native code and changes no instance.
            int result = VideoAnalysisDll.ZXVN_CloseSvrModule();
            return result;
        }
    }

    /// <summary>
    /// 正在被设置参数的分析对象
    /// </summary>
    public class BeingConfiguredAnalysis
    {
        /// <summary>
        /// Global slot for the algorithm whose parameters are being edited; it keeps its value
        /// until a caller overwrites or clears it.
        /// </summary>
        public static BaseAnalysis Instance = null;//单例对象

        /// <summary>
        /// The camera that goes with Instance. The two are separate fields, so callers must keep
        /// them in step.
        /// </summary>
        public static CameraDevice Camera = null;//当前正在被设置参数智能分析算法的相机

    }
}
