/*
 * Pairs one camera with an optional preset position, a step number and a change state, forming a
 * single stop in a patrol group. The camera is fixed at construction, while the preset, step and
 * state can be changed later. Each constructor calls the previous one and then sets its own extra
 * field.
 */
using System.Windows.Forms;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.UI;
using ICSharpCode.Core;

namespace PatrolConfig
{
    public class BasicPatrolNode
    {
        #region 实现类

        private CameraDevice m_Camera;
        private PreSetPosition m_PreSetPosition;
        /// <summary>
        /// Keeps the default value of State until it is assigned. Both Add methods of
        /// BasicPatrolGroup set it to Add.
        /// </summary>
        private State m_State;


        public CameraDevice Camera
        {
            get { return m_Camera; }
        }
        public PreSetPosition PreSetPosition
        {
            set { m_PreSetPosition = value; }
            get { return m_PreSetPosition; }
        }

        /// <summary>
        /// Stays -1 until it is assigned. BasicPatrolGroup.Add(CameraDevice) gives it the next
        /// 1-based position.
        /// </summary>
        private int m_StepNo = -1;
        public int StepNO
        {
            get { return m_StepNo; }
            set 
            {
                if (m_StepNo != value) 
                { m_StepNo = value; }
            }
        }

        public State State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public BasicPatrolNode(CameraDevice Camera)
        {
            m_Camera = Camera;
        }

        public BasicPatrolNode(CameraDevice Camera, PreSetPosition PreSetPosition)
            : this(Camera)
        {
            m_PreSetPosition = PreSetPosition;
        }

        public BasicPatrolNode(CameraDevice Camera, PreSetPosition PreSetPosition, State State)
            : this(Camera, PreSetPosition)
        {
            this.m_State = State;
        }


        #endregion
    }
}
