/*
 * Turns pan, tilt, zoom, lens, accessory and preset requests into calls on the owning ViewPlay.
 * Every public method goes through one of three private senders. Each sender checks IsCanControl,
 * casts the command and operation enums to int, calls the owner, and turns any exception into
 * false. Motion and lens methods come in Begin and End pairs that send the same command, first
 * with Operate.Start and then with Operate.Stop, so a caller must send the matching End to halt
 * the action. Zoom and direction Begin methods call Request first to ask for control under the
 * contest system. Every zoom, focus, iris and direction method clears the owner's m_IsPanAutoRun
 * flag, which the PanAuto methods set from the result of their commands.
 */
namespace TORTAVIA.NetView.UI
{
    using AxNETVIEWPLAYERADVLib;
    using TORTAVIA.NetView.Module;

    internal class PTZControler
    {
        /// <summary>
        /// The ViewPlay that receives every command. The checks read its CameraDevice, IsControl,
        /// Captured and Locked members, and the methods write its m_IsPanAutoRun flag. It is set
        /// once, by the constructor.
        /// </summary>
        private ViewPlay m_owner;

        internal ViewPlay Owner
        {
            get { return m_owner; }
        }

        /// <summary>
        /// Holds the operation of the most recent command that passed IsCanControl; it starts as
        /// Stop before any command is sent.
        /// </summary>
        private Operate m_CurrentOperator = Operate.Stop;

        public PTZControler(ViewPlay Owner)
        {
            m_owner = Owner;
        }

        /// <summary>
        /// True only when the owner has a camera device and IsControl is set, and either the
        /// module-wide contest system is off or the owner already holds control through Captured or
        /// Locked. Example: contest system on, device present, IsControl true, Captured false and
        /// Locked false gives false, so no command is sent.
        /// </summary>
        private bool IsCanControl()
        {
            return //获得操作设备成功 //是否支持相机控制
                    m_owner.CameraDevice != null && m_owner.IsControl
                    &&
                    ((!ModuleManager.Instance.IsControlContestSystem) //不进行控制竞争
                     || (m_owner.Captured || m_owner.Locked)); //已经取得了控制权
        }

        #region 相机控制

        /// <summary>
        /// 云台控制
        /// </summary>
        private bool ControlCamera(ControlCameraCommand command, Operate oper)
        {
            if (IsCanControl())
            {
                // Recorded before the call, so it keeps the requested operation even when the
                // owner's call then throws.
                m_CurrentOperator = oper;
                int command1 = (int)command;
                int oper2 = (int)oper;
                // Any exception from the owner's player call is caught and reported as false, so
                // callers learn of a failure only through the return value.
                try
                {
                    m_owner.ControlCamera(command1, oper2);
                    return true;
                }
                catch
                { }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 云台控制
        /// </summary>
        /// <param name="SpeedPercent">命令速度百分比</param>
        private bool ControlCamera(ControlCameraCommand command, Operate oper, int SpeedPercent)
        {
            // Same flow as the two-argument overload, but the speed percent is passed through
            // unchanged; the public callers keep it within 1 to 100 before reaching here.
            if (IsCanControl())
            {
                m_CurrentOperator = oper;
                int command1 = (int)command;
                try
                {
                    m_owner.ControlCamera(command1, (int)oper, SpeedPercent);
                    return true;
                }
                catch
                { }
                return false;
            }
            else
            {
                return false;
            }
        }

        #region 预置位控制

        /// <summary>
        /// 预置位控制
        /// </summary>
        private bool PreSetOperate(ControlCameraCommand command, int PreSetNo)
        {
            // Control is checked before the preset number, so a caller without control gets false
            // even for a valid preset.
            if (IsCanControl())
            {
                int command1 = (int)command;
                // Preset numbers start at 1; zero or a negative number returns false without
                // calling the owner.
                if (PreSetNo > 0)
                {
                    try
                    {
                        m_owner.PreSetOperate(command1, PreSetNo);
                        return true;
                    }
                    catch
                    { }
                }
                else
                {
                    return false;
                }

                // Reached only when the owner's preset call threw, because a successful call
                // returns inside the try.
                return false;
            }
            else
            {
                return false;
            }
        }

        #endregion 预置位控制

        #endregion 相机控制

        #region 公开的控制方法

        #region 辅助配件控制

        /// <summary>
        /// 打开灯光
        /// </summary>
        public bool LightPowerOn()
        {
            // Each accessory has a single command; on and off differ only in the operation, Start
            // for on and Stop for off.
            return ControlCamera(ControlCameraCommand.Light_PowerOn, Operate.Start);
        }

        /// <summary>
        /// 关闭灯光
        /// </summary>
        public bool LightPowerOff()
        {
            return ControlCamera(ControlCameraCommand.Light_PowerOn, Operate.Stop);
        }

        /// <summary>
        /// 打开雨刷
        /// </summary>
        public bool WiperPowerOn()
        {
            return ControlCamera(ControlCameraCommand.Wiper_PowerOn, Operate.Start);
        }

        /// <summary>
        /// 关闭雨刷
        /// </summary>
        public bool WiperPowerOff()
        {
            return ControlCamera(ControlCameraCommand.Wiper_PowerOn, Operate.Stop);
        }

        /// <summary>
        /// 打开风扇
        /// </summary>
        public bool FanPowerOn()
        {
            return ControlCamera(ControlCameraCommand.Fan_PowerOn, Operate.Start);
        }

        /// <summary>
        /// 关闭风扇
        /// </summary>
        public bool FanPowerOff()
        {
            return ControlCamera(ControlCameraCommand.Fan_PowerOn, Operate.Stop);
        }

        /// <summary>
        /// 打开加热器
        /// </summary>
        public bool HeaterPowerOn()
        {
            return ControlCamera(ControlCameraCommand.Heater_PowerOn, Operate.Start);
        }

        /// <summary>
        /// 关闭加热器
        /// </summary>
        public bool HeaterPowerOff()
        {
            return ControlCamera(ControlCameraCommand.Heater_PowerOn, Operate.Stop);
        }

        /// <summary>
        /// 打开 Aux
        /// </summary>
        public bool AuxPowerOn()
        {
            return (ControlCamera(ControlCameraCommand.AUX_PowerOn, Operate.Start));
        }

        /// <summary>
        /// 关闭 Aux
        /// </summary>
        public bool AuxPowerOff()
        {
            return (ControlCamera(ControlCameraCommand.AUX_PowerOn, Operate.Stop));
        }

        #endregion 辅助配件控制

        #region 镜头控制

        #region 变焦控制

        /// <summary>
        /// 开始拉近
        /// </summary>
        public bool BeginZoomIn()
        {
            // Asks for control before the command when the contest system is on. Whether
            // IsCanControl then passes depends on Captured or Locked being set by the time it
            // runs.
            Request();
            // Any manual lens or motion command clears the owner's auto-pan flag, even when the
            // command itself is then refused.
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Zoom_In, Operate.Start);
        }

        /// <summary>
        /// 结束拉近
        /// </summary>
        public bool EndZoomIn()
        {
            // End methods do not call Request, so a stop is sent only if control is already held
            // or the contest system is off.
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Zoom_In, Operate.Stop);
        }

        /// <summary>
        /// 开始拉远
        /// </summary>
        public bool BeginZoomOut()
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Zoom_Out, Operate.Start);
        }

        /// <summary>
        /// 结束拉远
        /// </summary>
        public bool EndZoomOut()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Zoom_Out, Operate.Stop);
        }

        #endregion 变焦控制

        #region 聚焦控制

        /// <summary>
        /// 开始调远焦
        /// </summary>
        public bool BeginFocusIn()
        {
            // Focus and iris methods clear the auto-pan flag but do not call Request, so under the
            // contest system they act only when control is already held.
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Focus_In, Operate.Start);
        }

        /// <summary>
        /// 结束调远焦
        /// </summary>
        public bool EndFocusIn()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Focus_In, Operate.Stop);
        }

        /// <summary>
        /// 开始调近焦
        /// </summary>
        public bool BeginFocusOut()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Focus_Out, Operate.Start);
        }

        /// <summary>
        /// 结束调近焦
        /// </summary>
        public bool EndFocusOut()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Focus_Out, Operate.Stop);
        }

        #endregion 聚焦控制

        #region 光圈控制

        /// <summary>
        /// 开始扩大光圈
        /// </summary>
        public bool BeginIRISEnlarge()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Iris_Enlarge, Operate.Start);
        }

        /// <summary>
        /// 结束扩大光圈
        /// </summary>
        public bool EndIRISEnlarge()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Iris_Enlarge, Operate.Stop);
        }

        /// <summary>
        /// 开始缩小光圈
        /// </summary>
        public bool BeginIRISShring()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Iris_Shring, Operate.Start);
        }

        /// <summary>
        /// 结束缩小光圈
        /// </summary>
        public bool EndIRISShring()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Iris_Shring, Operate.Stop);
        }

        #endregion 光圈控制

        #region 方向控制

        /// <summary>
        /// 开始向上动作
        /// </summary>
        public bool BeginUp()
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Tilt_Up, Operate.Start);
        }

        /// <summary>
        /// 结束向上动作
        /// </summary>
        public bool EndUp()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Tilt_Up, Operate.Stop);
        }

        /// <summary>
        /// 开始向上动作
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool BeginUp(int SpeedPercent)
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            // The && stops early: a speed outside 1 to 100 returns false without sending anything,
            // yet Request and the flag reset above have already run. Example: BeginUp(150)
            // requests control, clears m_IsPanAutoRun and returns false; BeginUp(50) sends Tilt_Up
            // with Start at 50 percent.
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Tilt_Up, Operate.Start, SpeedPercent);
        }

        /// <summary>
        /// 结束向上动作
        /// </summary>
        public bool EndUp(int SpeedPercent)
        {
            m_owner.m_IsPanAutoRun = false;
            // End overloads apply the same 1 to 100 check to the stop, so EndUp(0) sends no stop
            // command.
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Tilt_Up, Operate.Stop, SpeedPercent);
        }

        /// <summary>
        /// 开始向下动作
        /// </summary>
        public bool BeginDown()
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Tilt_Down, Operate.Start);
        }

        /// <summary>
        /// 结束向下动作
        /// </summary>
        public bool EndDown()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Tilt_Down, Operate.Stop);
        }

        /// <summary>
        /// 开始向下动作
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool BeginDown(int SpeedPercent)
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Tilt_Down, Operate.Start, SpeedPercent);
        }

        /// <summary>
        /// 结束向下动作
        /// </summary>
        public bool EndDown(int SpeedPercent)
        {
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Tilt_Down, Operate.Stop, SpeedPercent);
        }

        /// <summary>
        /// 开始向左动作
        /// </summary>
        public bool BeginLeft()
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Pan_Left, Operate.Start);
        }

        /// <summary>
        /// 结束向左动作
        /// </summary>
        public bool EndLeft()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Pan_Left, Operate.Stop);
        }

        /// <summary>
        /// 开始向左动作
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool BeginLeft(int SpeedPercent)
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Pan_Left, Operate.Start, SpeedPercent);
        }

        /// <summary>
        /// 结束向左动作
        /// </summary>
        public bool EndLeft(int SpeedPercent)
        {
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Pan_Left, Operate.Stop, SpeedPercent);
        }

        /// <summary>
        /// 开始向右动作
        /// </summary>
        public bool BeginRight()
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Pan_Right, Operate.Start);
        }

        /// <summary>
        /// 结束向右动作
        /// </summary>
        public bool EndRight()
        {
            m_owner.m_IsPanAutoRun = false;
            return ControlCamera(ControlCameraCommand.Pan_Right, Operate.Stop);
        }

        /// <summary>
        /// 开始向右动作
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool BeginRight(int SpeedPercent)
        {
            Request();
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Pan_Right, Operate.Start, SpeedPercent);
        }

        /// <summary>
        /// 结束向右动作
        /// </summary>
        public bool EndRight(int SpeedPercent)
        {
            m_owner.m_IsPanAutoRun = false;
            return (SpeedPercent > 0 && SpeedPercent <= 100) && ControlCamera(ControlCameraCommand.Pan_Right, Operate.Stop, SpeedPercent);
        }

        /// <summary>
        /// 开始自动循环动作，注意光学镜头停止后会自动回到开始时间的方位
        /// </summary>
        public bool BeginPanAuto()
        {
            // The assignment stores the command's result in m_IsPanAutoRun and returns it. The
            // flag becomes true only when the start command was sent, and false when it was
            // refused or threw. This method does not call Request.
            return (Owner.m_IsPanAutoRun = ControlCamera(ControlCameraCommand.Pan_Auto, Operate.Start));
        }

        /// <summary>
        /// 结束自动循环动作，注意光学镜头停止后会自动回到开始时间的方位
        /// </summary>
        public bool EndPanAuto()
        {
            // The flag is cleared only when the stop command went through; if the stop was
            // refused, the flag keeps its earlier value, which is then returned.
            if (ControlCamera(ControlCameraCommand.Pan_Auto, Operate.Stop))
            {
                Owner.m_IsPanAutoRun = false;
            }
            return Owner.m_IsPanAutoRun;
        }

        /// <summary>
        /// 开始自动循环动作，注意光学镜头停止后会自动回到开始时间的方位
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool BeginPanAuto(int SpeedPercent)
        {
            // An out-of-range speed returns false here before any command and leaves
            // m_IsPanAutoRun unchanged, while the direction overloads clear the flag first.
            if (SpeedPercent > 0 && SpeedPercent <= 100)
            {
                return (Owner.m_IsPanAutoRun = ControlCamera(ControlCameraCommand.Pan_Auto, Operate.Start, SpeedPercent));
            }
            return false;
        }

        /// <summary>
        /// 结束自动循环动作，注意光学镜头停止后会自动回到开始时间的方位
        /// </summary>
        /// <param name="SpeedPercent">速度百分比</param>
        public bool EndPanAuto(int SpeedPercent)
        {
            // Same range check as BeginPanAuto(int); outside 1 to 100 the flag is left as it is
            // and false is returned.
            if (SpeedPercent > 0 && SpeedPercent <= 100)
            {
                if (ControlCamera(ControlCameraCommand.Pan_Auto, Operate.Stop, SpeedPercent))
                {
                    Owner.m_IsPanAutoRun = false;
                }
                return Owner.m_IsPanAutoRun;
            }
            return false;
        }

        #endregion 方向控制

        #endregion 镜头控制

        #region 预置位控制

        /// <summary>
        /// 添加预置位
        /// </summary>
        public bool AddPresetPosition(int PreSetNo)
        {
            // All three preset methods go through PreSetOperate, so each needs control and a
            // preset number of at least 1.
            return PreSetOperate(ControlCameraCommand.Set_Preset, PreSetNo);
        }

        /// <summary>
        /// 删除预置位
        /// </summary>
        public bool RemovePresetPosition(int PreSetNo)
        {
            return PreSetOperate(ControlCameraCommand.Clear_Preset, PreSetNo);
        }

        /// <summary>
        /// 转移到预置位
        /// </summary>
        public bool GoToPresetPosition(int PreSetNo)
        {
            return PreSetOperate(ControlCameraCommand.GoTo_Preset, PreSetNo);
        }

        #endregion 预置位控制

        /// <summary>
        /// 控制请求
        /// </summary>
        public void Request()
        {
            // Without the contest system no request is made, and IsCanControl then needs only the
            // device and IsControl.
            if (TORTAVIA.NetView.Module.ModuleManager.Instance.IsControlContestSystem)
            {
                // The owner is reached through IControlableViewPlay; if the cast gives null,
                // nothing is requested.
                IControlableViewPlay _controlableViewPlay = Owner as IControlableViewPlay;
                // Skips the request when control is already captured or locked, so repeated Begin
                // calls do not ask again while control is held.
                if (_controlableViewPlay != null && !_controlableViewPlay.Captured && !_controlableViewPlay.Locked)
                {
                    _controlableViewPlay.Request();
                }
            }
        }

        #endregion 公开的控制方法
    }
}
