/*
 * Carries the target whose selection changed and whether it was selected or deselected. Both
 * values are set only by the constructor and are read-only afterwards, and
 * IGraphSite.RaiseOnChangeSelect takes an instance.
 */
using System;

using GraphLib;
using GraphLib.Basic;

namespace GraphLib.Delegates
{
    public class SelectChangeEventArgs : EventArgs
    {
        //引发select cHAnge的选择目标(形状和数据连接线)

        GraphLib.Basic.Target mChangeObject; 

        //select类型
        SelectType mSelectType;


        public SelectChangeEventArgs(GraphLib.Basic.Target t, SelectType st)
        {
            mChangeObject = t;

            mSelectType = st;
        }

        public GraphLib.Basic.Target ChangeObject
        {
            get { return mChangeObject; }
        }


        public SelectType SelectType
        {
            get { return mSelectType; }
        }

    }


}
