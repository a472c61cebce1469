/*
 * Keyboard navigation between the controls of a layout: each control maps to four neighbour
 * controls, and Up, Down, Left and Right select the neighbour held in slot 0, 1, 2 or 3.
 * InternalDirectionManager builds that map in its constructor from a byte table. Row i of the
 * table lists the four neighbours of the i-th control, as indexes into the layout's Controls list.
 * The map, m_Matrix, is the state that the four direction calls share.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TORTAVIA.NetView.UI
{
    public abstract class AbstractDirectionManager
    {
        protected AbstractLayoutEngine m_Layout;
        /// <summary>
        /// Each key is a control, and its list holds the neighbours in the order up, down, left,
        /// right.
        /// </summary>
        protected IDictionary<Control, List<Control>> m_Matrix = new Dictionary<Control, List<Control>>();
        /// <summary>
        /// Sets the number of slots per control at four, so every table row must have at least four
        /// columns.
        /// </summary>
        protected byte DirectionCount = 4;

        public AbstractDirectionManager(AbstractLayoutEngine Owner)
        {
            this.m_Layout = Owner;
        }

        public abstract void Up();
        public abstract void Down();
        public abstract void Left();
        public abstract void Right();
    }

    public class InternalDirectionManager : AbstractDirectionManager
    {
        private void AddItems(Control viewPlay, List<byte> Items)
        {
            // Items[i] is a byte index into m_Layout.Controls. For example, Items {1, 0, 3, 2}
            // makes Up go to Controls[1], Down to Controls[0], Left to Controls[3] and Right to
            // Controls[2].
            List<Control> C = new List<Control>(DirectionCount);

            //遍历列表
            for (int i = 0; i < DirectionCount; i++)
            {
                C.Add(m_Layout.Controls[Items[i]]);
            }

            // Dictionary.Add throws ArgumentException if viewPlay already has an entry.
            m_Matrix.Add(viewPlay, C);
        }

        public InternalDirectionManager(AbstractLayoutEngine Owner, byte[,] DirectionLinkTable)
            : base(Owner)
        {
            byte[,] DirTable = DirectionLinkTable;

            //遍历框体
            for (int i = 0; i < m_Layout.Count; i++)
            {
                // Row i of the table belongs to the i-th control, and being bytes its entries can
                // only address indexes 0 to 255.
                List<byte> Links = new List<byte>(DirectionCount);
                //线性读取此框体的全部连接，保存到列表
                for (int j = 0; j < DirectionCount; j++)
                {
                    Links.Add(DirTable[i, j]);
                }

                // The key is taken from m_Layout.Owner.Controls[i], while AddItems takes the
                // neighbours from m_Layout.Controls.
                AddItems(m_Layout.Owner.Controls[i], Links);
            }
        }

        public override void Up()
        {
            // If the selected control has an entry, its up neighbour is selected. Otherwise the
            // lookup falls back to the entry of Controls[0], so that control must be a key for the
            // fallback to succeed.
            if (m_Matrix.ContainsKey(m_Layout.SelectedControl))
            {
                m_Matrix[m_Layout.SelectedControl][0].Select(); return;
            }

            //如果已经不在布局中存在，那么默认选择第一个
            m_Matrix[m_Layout.Controls[0]][0].Select();
        }

        public override void Down()
        {
            // Down follows the same pattern as Up, using slot 1.
            if (m_Matrix.ContainsKey(m_Layout.SelectedControl))
            {
                m_Matrix[m_Layout.SelectedControl][1].Select(); return;
            }
            
            //如果已经不在布局中存在，那么默认选择第一个
            m_Matrix[m_Layout.Controls[0]][1].Select();
        }

        public override void Left()
        {
            // Left follows the same pattern, using slot 2.
            if (m_Matrix.ContainsKey(m_Layout.SelectedControl))
            {
                m_Matrix[m_Layout.SelectedControl][2].Select(); return;
            }

            //如果已经不在布局中存在，那么默认选择第一个
            m_Matrix[m_Layout.Controls[0]][2].Select();
        }

        public override void Right()
        {
            // Right follows the same pattern, using slot 3.
            if (m_Matrix.ContainsKey(m_Layout.SelectedControl))
            {
                m_Matrix[m_Layout.SelectedControl][3].Select(); return;
            }

            //如果已经不在布局中存在，那么默认选择第一个
            m_Matrix[m_Layout.Controls[0]][3].Select();
        }
    }

    public class DirectionManager : AbstractDirectionManager
    {
        AbstractLayoutEngine m_Owner;

        public DirectionManager(AbstractLayoutEngine Owner, byte[,] DirectionLinkTable)
            : base(Owner)
        {
            // m_Owner holds the same object as the inherited m_Layout.
            m_Owner = Owner;
        }

        public override void Up()
        {
            
        }

        public override void Down()
        {
            
        }

        public override void Left()
        {

        }

        public override void Right()
        {

        }
    }
}
