/*
 * Contracts for layouts. ILayout exposes an ID, a name, a control list, Next and four directional
 * moves, which the Tab and arrow shortcut keys call. ILoadRegister yields an ILayoutRegister,
 * which in turn yields an AbstractLayoutEngine.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using ICSharpCode.Core;
using System.Windows.Forms.Layout;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 适用于本插件的布局接口。
    /// </summary>
    public interface ILayout
    {
        ILayoutRegister Register { get; }

        string ID { get; }

        string Name { get; set; }


        IList<Control> Controls { get; }

        void Next();

        void Up();
        void Down();
        void Left();
        void Right();
    }

    public interface ILayoutRegister
    {
        AbstractLayoutEngine GetLayout();
    }

    public interface ILoadRegister
    {
        ILayoutRegister GetRegister();
    }

}
