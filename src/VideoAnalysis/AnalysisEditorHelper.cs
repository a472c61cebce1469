/*
 * Finds the UI support for an analysis object through the AnalysisUIInfoAttribute on its runtime
 * type. The attribute names an AnalysisUIInfo subclass, and reflection creates an instance of it
 * to supply an editor or an icon. GetAnalysisEditor returns null when there is no object, no
 * attribute or no named type. GetUIInfo falls back to a plain AnalysisUIInfo instead.
 */
using System;

namespace VideoAnalysis
{
    /// <summary>
    /// 分析编辑器帮助类
    /// </summary>
    public class AnalysisEditorHelper
    {
        /// <summary>
        /// 获取分析编辑器
        /// </summary>
        public static IAnalysisEditor GetAnalysisEditor(IAnalysis iAnalysis)
        {
            if (iAnalysis == null)
            {
                return null;
            }

            //不是智能视频分析算法或未加入UI编辑器属性
            AnalysisUIInfoAttribute uiInfoAttr = System.Attribute.GetCustomAttribute(iAnalysis.GetType(), typeof(AnalysisUIInfoAttribute))
                as AnalysisUIInfoAttribute;
            if (uiInfoAttr != null && uiInfoAttr.UIInfoType != null)
            {
                //根据该UI界面编辑类型生成处理类的实例
                AnalysisUIInfo uiInfo = Activator.CreateInstance(uiInfoAttr.UIInfoType) as AnalysisUIInfo;
                IAnalysisEditor aEditor = uiInfo.DefaultEditor;
                return aEditor;
            }
            return null;
        }

        /// <summary>
        /// 获取UI界面信息
        /// </summary>    
        public static AnalysisUIInfo GetUIInfo(IAnalysis iAnalysis)
        {
            //不是智能视频分析算法或未加入UI编辑器属性
            AnalysisUIInfoAttribute uiInfoAttr = System.Attribute.GetCustomAttribute(iAnalysis.GetType(), typeof(AnalysisUIInfoAttribute))
                as AnalysisUIInfoAttribute;
            if (uiInfoAttr != null && uiInfoAttr.UIInfoType != null)
            {
                //根据该UI界面编辑类型生成处理类的实例
                AnalysisUIInfo uiInfo = Activator.CreateInstance(uiInfoAttr.UIInfoType) as AnalysisUIInfo;
                return uiInfo;
            }
            // The base AnalysisUIInfo gives a null editor and the default icon.
            return new AnalysisUIInfo();
        }
    }
}
