/*
 * Runs a delegate through the first open form's BeginInvoke, or calls it directly when no form is
 * open.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;

namespace LocationConfiguration
{
    /// <summary>
    /// 全局类。
    /// 用以解决InvokeRequired在没有控件的情况下返回false的问题。
    /// </summary>
    class Global
    {

        #region "通用函数"
        
        public static object InternalInvoke(Delegate method, params object[] args)
        {
            //获取第一个打开的窗体,用于执行Post方法。
            if (Application.OpenForms.Count < 1)
            {
                return method.DynamicInvoke(args);
            }
            Form form = Application.OpenForms[0];
            // Returns BeginInvoke's IAsyncResult without waiting, not the delegate's return value.
            return form.BeginInvoke(method, args);

        }

        #endregion
    }
}
