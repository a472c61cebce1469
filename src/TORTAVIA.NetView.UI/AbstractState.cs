/*
 * Defines a state tied to one ViewPlay. Each state receives its owner through the base constructor
 * and must provide Run and Flash. The two concrete states, RealPlayState and PatrolState, are
 * marked Obsolete.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Design;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using AxNETVIEWPLAYERADVLib;
namespace TORTAVIA.NetView.UI
{
    internal abstract class AbstractState
    {
        /// <summary>
        /// Set once by the constructor. It is internal, so other classes in the assembly can read
        /// or replace it.
        /// </summary>
        internal ViewPlay m_Owner = null;

        public abstract void Run();

        public abstract void Flash();

        /// <summary>
        /// Derived states must pass their ViewPlay here. A null owner is stored as given.
        /// </summary>
        public AbstractState(ViewPlay v)
        {
            this.m_Owner = v;
        }
    }
    /// <summary>
    /// 普通实时视频自身状态(实时视频发生,消除自身状态)
    /// </summary>
    [Obsolete("")]
    internal class RealPlayState : AbstractState
    {
        private void InitContextMenu()
        {

        }

        public RealPlayState(ViewPlay v)
            : base(v)
        {

        }

        public override void Run()
        {

        }

        public override void Flash()
        {

        }
    }
    /// <summary>
    /// 巡检时候视频自身状态(巡检发生、不能消除自身状态)
    /// </summary>
    [Obsolete("")]
    internal class PatrolState : AbstractState
    {
        private void InitContextMenu()
        {

        }

        public PatrolState(ViewPlay v)
            : base(v)
        {

        }

        public override void Run()
        {
          
        }
        private void stopPatrol_Click(object sender, EventArgs e)
        {
            
        }
        public override void Flash()
        {


        }
    }    
}
