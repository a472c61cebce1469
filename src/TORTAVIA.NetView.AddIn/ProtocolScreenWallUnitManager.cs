/*
 * Screen-wall manager that attaches a TVPlayer to each ScreenWallUnit once the base Init has run.
 * When a player reports a binding, each sub-player unit of that owner gets its own new TVPlayer.
 * ScreenWallUnitEventArgs carries one unit for events.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using System.Windows.Forms;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using System.Xml.Serialization;
using TORTAVIA.NetView.Agency;
using System.Windows.Forms.Layout;

namespace TORTAVIA.NetView.AddIn
{
    #region ***************PROTOCOL*******************
    /// <summary> ProtocolScreenWallUnitManager :  电视墙控制台管理器</summary>
    public class ProtocolScreenWallUnitManager : ScreenWallUnitManager
    {
        public ProtocolScreenWallUnitManager() : base() { }
        public ProtocolScreenWallUnitManager(string ContextMenuPath) : base(ContextMenuPath) { }

        protected override void Init()
        {
            // Players are attached after base.Init, to whatever controls it leaves in Controls.
            base.Init();
            ScreenWallUnit unit;
            // Only direct child controls are scanned, not nested ones.
            foreach (Control control in this.Controls)
            {
                if (control is ScreenWallUnit)
                {
                    unit = control as ScreenWallUnit;
                    unit.Player = new TVPlayer(unit);
                    unit.Player.Binded += new EventHandler<IntEventArgs>(Player_Binded);
                }
            }
        }

        private void Player_Binded(object sender, IntEventArgs e)
        {
            if (sender is ITVPlayer)      //根据绑定上的播放视频完成创建分割视频窗口所需资源信息,并创建播放资源。
            {
                ScreenWallUnit unit = (sender as ITVPlayer).Owner;
                // Sub-player units get a new player every time a bind is reported, replacing any
                // earlier one. They are not subscribed to Binded themselves.
                foreach (ScreenWallUnit item in unit.SubPlayers)
                {
                    item.Player = new TVPlayer(item);
                }
            }
        }
    }

    public class ScreenWallUnitEventArgs : EventArgs
    {
        private ScreenWallUnit m_Unit;

        public ScreenWallUnitEventArgs(ScreenWallUnit unit)
        {
            m_Unit = unit;
        }

        public ScreenWallUnit ScreenWallUnit
        {
            get { return m_Unit; }
        }
    }
    #endregion
}
