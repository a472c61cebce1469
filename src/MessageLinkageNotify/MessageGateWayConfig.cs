/*
 * A fixed-layout panel of five labeled inputs for SMS gateway settings. Each property reads or
 * writes its control directly, so the values live only in the controls; callers load them in and
 * read them back out.
 */
using System.Drawing;
using System.Windows.Forms;

namespace MessageLinkageNotify
{
    /// <summary>
    /// 短信网关配置控件：网关地址、端口、企业账号、企业账号密码和法人号。
    /// </summary>
    internal class MessageGateWayConfig : UserControl
    {
        private TextBox m_GateWayURL = new TextBox();
        private NumericUpDown m_Port = new NumericUpDown();
        private TextBox m_CompanyID = new TextBox();
        private TextBox m_CompanyPWD = new TextBox();
        private TextBox m_CorporatorID = new TextBox();

        public MessageGateWayConfig()
        {
            this.Size = new Size(420, 180);
            m_Port.Minimum = 0;
            m_Port.Maximum = 65535;
            m_CompanyPWD.UseSystemPasswordChar = true;
            AddRow("网关访问地址", m_GateWayURL, 10);
            AddRow("网关服务端口", m_Port, 40);
            AddRow("企业账号", m_CompanyID, 70);
            AddRow("企业账号密码", m_CompanyPWD, 100);
            AddRow("法人号", m_CorporatorID, 130);
        }

        /// <summary>
        /// Places the label at x 10 and its control at x 125 on the same row, with the label 3
        /// pixels lower to line up with the input's text. The rows are 30 pixels apart because of
        /// the tops passed in by the constructor.
        /// </summary>
        private void AddRow(string text, Control control, int top)
        {
            Label label = new Label();
            label.Text = text;
            label.Location = new Point(10, top + 3);
            label.Size = new Size(110, 20);
            control.Location = new Point(125, top);
            control.Width = 270;
            this.Controls.Add(label);
            this.Controls.Add(control);
        }

        public string GateWayURL
        {
            get { return m_GateWayURL.Text; }
            set { m_GateWayURL.Text = value; }
        }

        public int Port
        {
            // The decimal spinner value is cast to int; the spinner keeps its default of no
            // decimal places, so nothing is lost.
            get { return (int)m_Port.Value; }
            // Clamped to the spinner's 0..65535 range, because NumericUpDown throws on a value
            // outside Minimum and Maximum; for example, 70000 becomes 65535.
            set { m_Port.Value = System.Math.Max(0, System.Math.Min(65535, value)); }
        }

        public string CompanyID
        {
            get { return m_CompanyID.Text; }
            set { m_CompanyID.Text = value; }
        }

        public string CompanyPWD
        {
            get { return m_CompanyPWD.Text; }
            set { m_CompanyPWD.Text = value; }
        }

        public string CorporatorID
        {
            get { return m_CorporatorID.Text; }
            set { m_CorporatorID.Text = value; }
        }
    }
}
