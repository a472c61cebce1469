/*
 * Lists every alarm-type-to-sound mapping held by AlarmSoundService: fault types first, then DI
 * kinds. Each row's Tag holds the dictionary key it came from. Browse, double-click and Clear
 * write straight into those dictionaries and update the row's second column, so the service holds
 * the edits at once. The list is filled only when AlarmSoundService raises Loaded, and the handler
 * is detached on dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TORTAVIA.NetView.Module;

namespace SpeechLinkageNotify
{
    /// <summary>
    /// 告警类型与声音文件的配置控件：每种告警类型（开关量告警按开关量用途）一行，
    /// 双击或“浏览”选择声音文件，“清除”去掉声音。编辑直接写入AlarmSoundService，确定时由面板保存。
    /// </summary>
    internal class SpeechNotifyConfig : UserControl
    {
        private ListView m_SoundListView = new ListView();
        private Button m_Browse = new Button();
        private Button m_Clear = new Button();

        public SpeechNotifyConfig()
        {
            this.Size = new Size(430, 320);
            m_SoundListView.View = View.Details;
            m_SoundListView.FullRowSelect = true;
            m_SoundListView.HideSelection = false;
            m_SoundListView.Location = new Point(5, 5);
            m_SoundListView.Size = new Size(420, 270);
            m_SoundListView.Columns.Add("告警类型", 150);
            m_SoundListView.Columns.Add(SpeechLinkageString.SoundFile, 250);
            // Double-click reuses Browse_Click, so it acts on the whole selection, not just the
            // clicked row.
            m_SoundListView.DoubleClick += new EventHandler(Browse_Click);
            m_Browse.Text = "浏览...";
            m_Browse.Location = new Point(265, 285);
            m_Browse.Click += new EventHandler(Browse_Click);
            m_Clear.Text = "清除";
            m_Clear.Location = new Point(350, 285);
            m_Clear.Click += new EventHandler(Clear_Click);
            this.Controls.AddRange(new Control[] { m_SoundListView, m_Browse, m_Clear });

            // The static Loaded event is the only trigger for FillList, so the list stays empty
            // until the service raises it after construction.
            AlarmSoundService.Loaded += new EventHandler(AlarmSoundService_Loaded);
        }

        private void AlarmSoundService_Loaded(object sender, EventArgs e)
        {
            FillList();
        }

        /// <summary>
        /// 按AlarmSoundService中的两张对应表填充列表。
        /// </summary>
        private void FillList()
        {
            m_SoundListView.BeginUpdate();
            m_SoundListView.Items.Clear();
            foreach (KeyValuePair<FaultType, string> pair in AlarmSoundService.FaultTypeSound)
            {
                // The key is kept in Tag so SetSound can tell which dictionary the row belongs to.
                ListViewItem item = new ListViewItem(pair.Key.Name);
                item.SubItems.Add(pair.Value);
                item.Tag = pair.Key;
                m_SoundListView.Items.Add(item);
            }
            foreach (KeyValuePair<IDIKind, string> pair in AlarmSoundService.DIUseTypeSound)
            {
                // DI rows are prefixed with the DI alarm name, for example "<DI alarm> - <kind>",
                // to separate them from fault rows.
                ListViewItem item = new ListViewItem(Alarm.DIAlarm.Name + " - " + pair.Key.Name);
                item.SubItems.Add(pair.Value);
                item.Tag = pair.Key;
                m_SoundListView.Items.Add(item);
            }
            m_SoundListView.EndUpdate();
        }

        private void SetSound(ListViewItem item, string file)
        {
            // Any Tag that is not a FaultType is cast to IDIKind, matching the two kinds of rows
            // FillList creates.
            if (item.Tag is FaultType)
            {
                AlarmSoundService.FaultTypeSound[(FaultType)item.Tag] = file;
            }
            else
            {
                AlarmSoundService.DIUseTypeSound[(IDIKind)item.Tag] = file;
            }
            item.SubItems[1].Text = file;
        }

        private void Browse_Click(object sender, EventArgs e)
        {
            if (m_SoundListView.SelectedItems.Count == 0)
            {
                return;
            }
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "*.wav|*.wav|*.*|*.*";
                // The starting file comes from the first selected row only.
                string current = m_SoundListView.SelectedItems[0].SubItems[1].Text;
                if (File.Exists(current))
                {
                    dialog.FileName = current;
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // The one chosen file is applied to every selected row.
                    foreach (ListViewItem item in m_SoundListView.SelectedItems)
                    {
                        SetSound(item, dialog.FileName);
                    }
                }
            }
        }

        private void Clear_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in m_SoundListView.SelectedItems)
            {
                // An empty string is stored rather than removing the key, so the row remains in
                // the list with no sound.
                SetSound(item, "");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A new delegate on the same target and method compares equal, so this removes the
                // subscription. Without it, the static event would keep this control referenced.
                AlarmSoundService.Loaded -= new EventHandler(AlarmSoundService_Loaded);
            }
            base.Dispose(disposing);
        }
    }
}
