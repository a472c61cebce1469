/*
 * Holds process-wide video analysis state: the algorithm prototypes loaded from the add-in tree,
 * the list of camera-algorithm pairs in use, and lookup tables for editors and camera views. The
 * static constructor fills AnalysisCollection and RegisteredAnalysis once, on first use of the
 * class. The lookups scan CameraAnalysisList in order and return the first match. Some match by
 * camera and algorithm ID, others by the algorithm's native Handle, and they return null or -1
 * when nothing matches. The removal methods change the shared list in place.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Controls;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Presentation;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.UI;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.UX;
using TORTAVIA.NetView.UI.Resources;
using TORTAVIA.NetView.Module.Configuration;

namespace VideoAnalysis
{
    /// <summary>
    /// 通用帮助类
    /// </summary>
    public class GeneralHelper
    {
        public const int ImageWidth = 352;//表示图像的宽度
        public const int ImageHeight = 288;//表示图像的高度

        /// <summary>
        /// Assigned only in the static constructor; it holds one prototype for each non-null add-in
        /// item.
        /// </summary>
        private static IDNameCollection<IAnalysis> m_AnalysisCollection = null;

        /// <summary>
        /// 相机的智能分析集合
        /// </summary>
        public static IDNameCollection<IAnalysis> AnalysisCollection
        {
            get
            {
                return m_AnalysisCollection;
            }
        }

        /// <summary>
        /// Keyed by the simple name of the runtime type, so two algorithms of the same class cannot
        /// both be registered.
        /// </summary>
        private static IDictionary<string, IAnalysis> m_RegisteredAnalysis = null;

        /// <summary>
        /// 已注册的分析模块
        /// </summary>
        public static IDictionary<string, IAnalysis> RegisteredAnalysis
        {
            get
            {
                return m_RegisteredAnalysis;
            }
        }


        /// <summary>
        /// 所有正处在解析状态的(部分)视频相机智能分析类型的列表
        /// </summary>
        public static IList<CameraAnalysis> CameraAnalysisList = new List<CameraAnalysis>();

        /// <summary>
        /// 分析编辑器和编辑器实例的字典
        /// </summary>
        public static IDictionary<Type, IAnalysisEditor> AnalysisEditorDictionary = new Dictionary<Type, IAnalysisEditor>();

        /// <summary>
        /// 记录相机和ViewPlay的对应关系的字典
        /// </summary>
        public static IDictionary<CameraDevice, ViewPlay> CameraViewPlayDictionary = new Dictionary<CameraDevice, ViewPlay>();

        static GeneralHelper()
        {
            ModuleManager.Instance.Logouted += new EventHandler<EventArgs>(Instance_Logouted);
            m_AnalysisCollection = new IDNameCollection<IAnalysis>();
            // Builds every item registered under the add-in path, and the foreach casts each one
            // to IAnalysis; null items are skipped.
            foreach (IAnalysis analysis in AddInTree.BuildItems("/Zxvnms/IntelligentVideoAnalysis/IntelligentProtocol", null, false))
            {
                if (analysis != null)
                {
                    m_AnalysisCollection.Add(analysis);
                }
            }

            m_RegisteredAnalysis = new Dictionary<string, IAnalysis>();
            foreach (IAnalysis analysis in m_AnalysisCollection)
            {
                if (analysis != null)
                {
                    // Dictionary.Add throws ArgumentException on a repeated type name, and the
                    // static constructor then fails with a type initialization error.
                    m_RegisteredAnalysis.Add(analysis.GetType().Name, analysis);
                }
            }
        }

        /// <summary>
        /// 当退出系统时触发
        /// </summary>      
        private static void Instance_Logouted(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 列表中是否包含该实例算法
        /// </summary>
        public static bool IsContainAnalysis(CameraAnalysis cameraAnalysis)
        {
            //判空处理
            if (CameraAnalysisList != null)
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    // Matches the same camera object by reference and the same algorithm ID. So a
                    // different CameraAnalysis wrapper for the same pair still counts as
                    // contained.
                    if (ReferenceEquals(ca.CameraDevice, cameraAnalysis.CameraDevice) && ca.Analysis.ID == cameraAnalysis.Analysis.ID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 列表中是否包含该相机的实例算法
        /// </summary>
        public static bool IsContainOtherAnalysis(CameraDevice cd)
        {
            if (CameraAnalysisList != null)
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    // True only when this camera has an entry whose algorithm is On; entries that
                    // are Off, for example after Pause, do not count.
                    if (ReferenceEquals(ca.CameraDevice, cd) && ca.Analysis.AnalysisStatus == AnalysisStatus.On)
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 检索相机智能分析中的国标个性化信息
        /// </summary>
        /// <param name="ii">相机的智能分析配置</param>
        /// <returns>个性化的国标信息</returns>
        public static CameraAnalysis GetCameraAnalysis(IntelligentInfo ii)
        {
            if (CameraAnalysisList != null && 0 < CameraAnalysisList.Count)//判空处理
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    // Compares cameras with == rather than ReferenceEquals, so any CameraDevice
                    // operator overload applies here; the first entry with the same ID wins.
                    if (ca.CameraDevice == ii.CameraDevice && ca.Analysis.ID == ii.AnalysisID)
                    {
                        return ca;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 检索相机智能分析中的国标个性化信息
        /// </summary>
        /// <param name="handle">算法模块实例的句柄</param>
        /// <returns>个性化的国标信息</returns>
        public static CameraAnalysis GetCameraAnalysis(int handle)
        {
            if (CameraAnalysisList != null)//判空处理
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    // Handle 0 also matches entries whose algorithm never got a handle or was
                    // uninitialized, because Uninitialize resets Handle to 0.
                    if (ca.Analysis.Handle == handle)
                    {
                        return ca;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 检索相机
        /// </summary>       
        /// <returns>句柄对应的相机</returns>
        public static CameraDevice GetCamera(int handle)
        {
            if (CameraAnalysisList != null)//判空处理
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    if (ca.Analysis.Handle == handle)
                    {
                        // Same scan as GetCameraAnalysis(int), but it returns only the camera.
                        return ca.CameraDevice;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 获取配置有相机智能分析的相机列表
        /// </summary>
        /// <returns></returns>
        public static IList<CameraDevice> GetCameraList()
        {
            IList<CameraDevice> cameraList = new List<CameraDevice>();
            foreach (CameraAnalysis ca in CameraAnalysisList)
            {
                // Keeps cameras in order of first appearance without duplicates: entries (A, x),
                // (B, y), (A, z) give [A, B].
                if (!cameraList.Contains(ca.CameraDevice))
                {
                    cameraList.Add(ca.CameraDevice);
                }
            }
            return cameraList;
        }

        /// <summary>
        /// 获取指定相机的智能分析算法列表
        /// </summary>
        /// <param name="cd"></param>
        /// <returns></returns>
        public static IList<IAnalysis> GetAnalysisList(CameraDevice cd)
        {
            IList<IAnalysis> analysisList = new List<IAnalysis>();
            foreach (CameraAnalysis ca in CameraAnalysisList)
            {
                // Keeps distinct algorithm objects by Equals, not by ID, so two separate instances
                // with equal IDs can both appear.
                if (ca.CameraDevice == cd && !analysisList.Contains(ca.Analysis))
                {
                    analysisList.Add(ca.Analysis);
                }
            }
            return analysisList;
        }

        /// <summary>
        /// 查找智能分析的报警类型
        /// </summary>
        /// <returns></returns>
        public static int GetAlarmType(int handle)
        {
            if (CameraAnalysisList != null)//判空处理
            {
                foreach (CameraAnalysis ca in CameraAnalysisList)
                {
                    if (ca.Analysis.Handle == handle)
                    {
                        return ca.Analysis.AlarmType;
                    }
                }
            }
            // -1 means no entry has this handle; real alarm types come from the algorithm's
            // AlarmType.
            return -1;
        }

        /// <summary>
        /// 删除视频相机智能分析中的某个算法
        /// </summary>
        public static void RemoveCameraAnalysis(IntelligentInfo ii)
        {
            // Finds the entry by camera and algorithm ID first, then removes that exact object;
            // nothing happens when there is no match.
            CameraAnalysis ca = GetCameraAnalysis(ii);//获取实际删除对象     
            //判空处理
            if (CameraAnalysisList != null && 0 < CameraAnalysisList.Count && ca != null)
            {
                CameraAnalysisList.Remove(ca);
            }
        }

        /// <summary>
        /// 删除全部的(部分)视频相机智能分析配置
        /// </summary>
        public static void RemoveAllCameraAnalysis()
        {
            //判空处理
            if (CameraAnalysisList != null && 0 < CameraAnalysisList.Count)
            {
                // Empties the shared list in place, so every holder of this list object sees it
                // cleared.
                CameraAnalysisList.Clear();
            }
        }

        /// <summary>
        /// AnalysisDraw枚举类型转换成bool类型
        /// </summary>
        /// <param name="ad"></param>
        /// <returns></returns>
        public static bool ConvertAnalysisDrawToBool(AnalysisDraw ad)
        {
            // Any value other than AnalysisDraw.Yes maps to false.
            if (AnalysisDraw.Yes == ad)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// bool类型转换成AnalysisDraw枚举类型
        /// </summary>
        /// <param name="isDraw"></param>
        /// <returns></returns>
        public static AnalysisDraw ConvertBoolToAnalysisDraw(bool isDraw)
        {
            // Inverse mapping: true gives Yes and false gives No.
            if (isDraw)
            {
                return AnalysisDraw.Yes;
            }
            return AnalysisDraw.No;
        }

    }
}
