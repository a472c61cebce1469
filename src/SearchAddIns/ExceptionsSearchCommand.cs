/*
 * Registers the add-in's string resources once, through a shared flag, when the command is
 * constructed. When run, it shows the exception-search view only if the module context reports the
 * online login state. An already open view is brought to the front; otherwise a view content is
 * constructed and ExceptionsSearchViewContent.Instance is shown.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.UI;

namespace SearchAddIns
{
    /// <summary>
    /// 描述:异常搜索插件Views注册
    /// </summary>
    class ExceptionsSearchCommand : AbstractMenuCommand
    {
        public ExceptionsSearchCommand()
        {
            // 当这个方法被调用时才初始化资源
            if (!JudgeResourceRegistered.Instance.Registered)
            {
                //这个命名空间为整个AddIn的命名空间（唯一确定了文件资源）
                ResourceService.RegisterStrings("SearchAddIns.StringResources", typeof(ExceptionsSearchCommand).Assembly);
                // The flag lives on the JudgeResourceRegistered singleton, so later command
                // instances skip registering again.
                JudgeResourceRegistered.Instance.Registered = true;
            }
        }

        public override void Run()
        {
            try
            {
                int state = (int)ModuleManager.Instance.Context.LoginState;
                // In any other login state, Run does nothing.
                if (state == (int)LoginState.Online)
                {
                    
                    // Checking open views first keeps a second exception-search view from opening.
                    foreach (IViewContent item in WorkbenchSingleton.Workbench.ViewContentCollection)
                    {
                        // 如果当前的主机有载入系统异常插件，则把它显示在前端
                        if (item is SearchAddIns.ExceptionsSearch.ExceptionsSearchViewContent)
                        {
                            item.WorkbenchWindow.SelectWindow();
                            return;
                        }
                    }

                    SearchAddIns.ExceptionsSearch.ExceptionsSearchViewContent newContent = new SearchAddIns.ExceptionsSearch.ExceptionsSearchViewContent();
                    WorkbenchSingleton.Workbench.ShowView(SearchAddIns.ExceptionsSearch.ExceptionsSearchViewContent.Instance);
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged at debug level and is not passed to the caller.
                LoggingService.Debug(ex.Message);                
            }
        }
    }
}
