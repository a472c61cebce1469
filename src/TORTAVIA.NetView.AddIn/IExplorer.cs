/*
 * Contract for a disposable explorer host. It keeps a list of view contents, shows one on request
 * and reports which one is currently selected.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Controls;


namespace TORTAVIA.NetView.AddIn
{
    public interface IExplorer:IDisposable
    {
        /// <summary>
        /// 当前选中视图
        /// </summary>
        IExplorerViewContent SelectedViewContent
        {
            get;
        }

        /// <summary>
        /// 显示视图
        /// </summary>
        /// <param name="content">视图</param>
        void ShowView(IExplorerViewContent content);

        /// <summary>
        /// 视图列表
        /// </summary>
        List<IExplorerViewContent> ViewContentCollection
        {
            get;
        }

      
    }
}
