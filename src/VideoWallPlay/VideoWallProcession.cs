/*
 * Top-level state for the video wall: it lists local screen walls from ModuleManagerHelper and
 * tracks the selected WallProcession. Changing the selection moves the SelectedShapeChanged
 * subscription from the old wall to the new one, so shape changes of the current wall are
 * re-raised from this object with the original sender.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Utility.Base;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.AddIn;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;

namespace VideoWallPlay
{
    /// <summary>
    /// 该类为电视墙的总流程控制
    /// </summary>
    class VideoWallProcession
    {
        /// <summary>
        /// 获取本地电视墙的信息
        /// </summary>
        /// <returns>返回本地电视墙</returns>
        public ICollection<LocalScreenWall> GetWallArr()
        {
            IDNameCollection<LocalScreenWall> wallarr = ModuleManagerHelper.GetItems<LocalScreenWall>();
              
            return wallarr;
        }

        #region SelectedShape
        public event EventHandler SelectedShapeChanged;
        private WallProcession selectedWallAbstract;

        public WallProcession SelectedWallAbstract
        {
            get { return selectedWallAbstract; }
            set
            {
                // Assigning the same wall again does nothing, so the handler is never attached
                // twice.
                if (selectedWallAbstract != value)
                {
                    if (selectedWallAbstract != null)
                    {
                        // Detach before switching, or the old wall would keep forwarding its shape
                        // changes.
                        selectedWallAbstract.SelectedShapeChanged -= new EventHandler(selectedWallAbstract_SelectedShapeChanged);
                    }

                    selectedWallAbstract = value;

                    if (selectedWallAbstract != null)
                    {
                        selectedWallAbstract.SelectedShapeChanged += new EventHandler(selectedWallAbstract_SelectedShapeChanged);
                    }


                }

            }
        }

        void selectedWallAbstract_SelectedShapeChanged(object sender, EventArgs e)
        {
            // Checked for null because no listener may be attached; the wall's own sender is
            // passed on.
            if (SelectedShapeChanged != null)
            {
                SelectedShapeChanged(sender, e);            
            }
        }
        /// <summary>
        /// 选择再电视墙上选择屏幕后刷新电视墙
        /// </summary>
        public void RefleashSelectedWall()
        {
            // With no selected wall there is nothing to refresh.
            if (selectedWallAbstract != null)
            {
                selectedWallAbstract.RefreshScreenWall();
            }
        }

        #endregion
    }
}
