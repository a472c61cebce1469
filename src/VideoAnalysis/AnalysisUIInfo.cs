/*
 * Defines the UI hooks for an analysis algorithm. AnalysisUIInfo supplies a default editor and an
 * icon that subclasses override. AnalysisUIInfoAttribute marks an algorithm class with the
 * AnalysisUIInfo subclass to create; subclasses inherit it and only one is allowed.
 */
using System;
using System.Drawing;
using ICSharpCode.Core;

namespace VideoAnalysis
{
    /// <summary>
    /// 分析编辑器和图标的定义
    /// </summary>
    public class AnalysisUIInfo
    {
        public AnalysisUIInfo()
        {
        }

        /// <summary>
        /// 默认分析编辑器
        /// </summary>
        public virtual IAnalysisEditor DefaultEditor
        {
            get
            {
                // The base class has no editor, so callers get null unless a subclass overrides
                // this.
                return null;
            }
        }

        /// <summary>
        /// 默认图标
        /// </summary>
        public virtual Image Image
        {
            get
            {
                // Loads the shared default icon from ResourceService by a fixed key on every read.
                return ResourceService.GetBitmap("TORTAVIA.NetView.Zxvnms.IntelligentVideoAnalysis.Main");
            }
        }
    }

    /// <summary>
    /// 属性类：表示一个智能视频分析算法定义了访问界面的信息
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class AnalysisUIInfoAttribute : Attribute
    {
        private Type m_UIInfoType;

        public Type UIInfoType
        {
            get { return m_UIInfoType; }
        }

        public AnalysisUIInfoAttribute(Type t)
        {
            m_UIInfoType = t;
        }
    }
}
