/*
 * Lets a user edit one patrol on a video wall: its name, an interval of 30 to 90000 seconds, and
 * which of the wall's screens take part. InitWall passes the wall to the embedded UCSelectChannel
 * and has it show the screens. TVPlayerList then reads the selected screens as their players, and
 * marks screens selected from a given player list. Captions come from ResourceService and are
 * rebuilt on every language change, from construction until Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using VideoWallPlay;
using GraphLib.Shapes;
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;

namespace VideoWallPatrol
{
	public class UCChannel : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.GroupBox gBNormal;
		private System.Windows.Forms.Label labelPatrolName;
		private System.Windows.Forms.NumericUpDown patrolInterval;
		private System.Windows.Forms.Label labelPatrolTime;
		private System.Windows.Forms.TextBox tbPatrolName;
		private System.Windows.Forms.GroupBox gBPatrolVideoWindow;
		private UCSelectChannel ucChannelSelect;

		protected override void Dispose(bool disposing)
		{
			// Unhook the static language event first, or it keeps this control reachable and
			// relabels disposed controls.
			ICSharpCode.Core.ResourceService.LanguageChanged -= new EventHandler(ResourceService_LanguageChanged);
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.gBNormal = new System.Windows.Forms.GroupBox();
			this.labelPatrolName = new System.Windows.Forms.Label();
			this.patrolInterval = new System.Windows.Forms.NumericUpDown();
			this.labelPatrolTime = new System.Windows.Forms.Label();
			this.tbPatrolName = new System.Windows.Forms.TextBox();
			this.gBPatrolVideoWindow = new System.Windows.Forms.GroupBox();
			this.ucChannelSelect = new VideoWallPatrol.UCSelectChannel();
			this.gBNormal.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.patrolInterval)).BeginInit();
			this.gBPatrolVideoWindow.SuspendLayout();
			this.SuspendLayout();
			// 
			// gBNormal
			// 
			this.gBNormal.Controls.Add(this.tbPatrolName);
			this.gBNormal.Controls.Add(this.labelPatrolName);
			this.gBNormal.Controls.Add(this.patrolInterval);
			this.gBNormal.Controls.Add(this.labelPatrolTime);
			this.gBNormal.Dock = System.Windows.Forms.DockStyle.Top;
			this.gBNormal.Location = new System.Drawing.Point(0, 0);
			this.gBNormal.Name = "gBNormal";
			this.gBNormal.Size = new System.Drawing.Size(262, 79);
			this.gBNormal.TabIndex = 5;
			this.gBNormal.TabStop = false;
			this.gBNormal.Text = "基本信息";
			// 
			// labelPatrolName
			// 
			this.labelPatrolName.AutoSize = true;
			this.labelPatrolName.Location = new System.Drawing.Point(6, 23);
			this.labelPatrolName.Name = "labelPatrolName";
			this.labelPatrolName.Size = new System.Drawing.Size(53, 12);
			this.labelPatrolName.TabIndex = 0;
			this.labelPatrolName.Text = "队列名称";
			// 
			// patrolInterval
			// 
			this.patrolInterval.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.patrolInterval.Location = new System.Drawing.Point(80, 47);
			this.patrolInterval.Maximum = new decimal(new int[] {
            90000,
            0,
            0,
            0});
			this.patrolInterval.Minimum = new decimal(new int[] {
            30,
            0,
            0,
            0});
			this.patrolInterval.Name = "patrolInterval";
			this.patrolInterval.Size = new System.Drawing.Size(174, 21);
			this.patrolInterval.TabIndex = 3;
			this.patrolInterval.ThousandsSeparator = true;
			this.patrolInterval.Value = new decimal(new int[] {
            30,
            0,
            0,
            0});
			// 
			// labelPatrolTime
			// 
			this.labelPatrolTime.AutoSize = true;
			this.labelPatrolTime.Location = new System.Drawing.Point(6, 51);
			this.labelPatrolTime.Name = "labelPatrolTime";
			this.labelPatrolTime.Size = new System.Drawing.Size(71, 12);
			this.labelPatrolTime.TabIndex = 1;
			this.labelPatrolTime.Text = "巡检时间(s)";
			// 
			// tbPatrolName
			// 
			this.tbPatrolName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbPatrolName.Location = new System.Drawing.Point(80, 19);
			this.tbPatrolName.MaxLength = 300;
			this.tbPatrolName.Name = "tbPatrolName";
			this.tbPatrolName.Size = new System.Drawing.Size(174, 21);
			this.tbPatrolName.TabIndex = 2;
			// 
			// gBPatrolVideoWindow
			// 
			this.gBPatrolVideoWindow.Controls.Add(this.ucChannelSelect);
			this.gBPatrolVideoWindow.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gBPatrolVideoWindow.Location = new System.Drawing.Point(0, 79);
			this.gBPatrolVideoWindow.Name = "gBPatrolVideoWindow";
			this.gBPatrolVideoWindow.Size = new System.Drawing.Size(262, 289);
			this.gBPatrolVideoWindow.TabIndex = 10;
			this.gBPatrolVideoWindow.TabStop = false;
			this.gBPatrolVideoWindow.Text = "视频窗口";
			// 
			// ucChannelSelect
			// 
			this.ucChannelSelect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ucChannelSelect.Location = new System.Drawing.Point(3, 17);
			this.ucChannelSelect.Name = "uscChannelSelect";
			this.ucChannelSelect.Size = new System.Drawing.Size(256, 269);
			this.ucChannelSelect.TabIndex = 0;
			// 
			// UCChannel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.gBPatrolVideoWindow);
			this.Controls.Add(this.gBNormal);
			this.Name = "UCChannel";
			this.Size = new System.Drawing.Size(262, 368);
			this.gBNormal.ResumeLayout(false);
			this.gBNormal.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.patrolInterval)).EndInit();
			this.gBPatrolVideoWindow.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		public UCChannel()
		{
			InitializeComponent();
			// Replaces the designer's fixed captions with strings for the current language.
			InitLanguage();
			ICSharpCode.Core.ResourceService.LanguageChanged += new EventHandler(ResourceService_LanguageChanged);
		}

		private void ResourceService_LanguageChanged(object sender, System.EventArgs e)
		{
			InitLanguage();
		}

		private void InitLanguage()
		{
			labelPatrolName.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.colPatrolName");
			labelPatrolTime.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.TimerLabel");
			gBNormal.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.Basic");
			gBPatrolVideoWindow.Text = ResourceService.GetString("TORTAVIA.NetView.AddIn.SixteenVideo.Dependency.Patrol.SelectedVideoWindow");
		}

		public List<ITVPlayer> TVPlayerList
		{
			get
			{
				// A new list is built on each read, so changing the returned list does not change
				// the selection.
				List<ITVPlayer> tvPlayerList = new List<ITVPlayer>();
				// Only selected screens' players are returned, in the order of
				// ucChannelSelect.Shapes.
				foreach (Shape sh in ucChannelSelect.Shapes)
				{
					// Every shape is treated as a ScreenShape; a shape of any other kind gives
					// null here, and the next line throws NullReferenceException.
					ScreenShape ss = sh as ScreenShape;
					if (ss.Selected)
					{
						tvPlayerList.Add(ss.PlayerControl);
					}
				}
				return tvPlayerList;
			}
			set
			{
				// Null leaves the selection unchanged. Screens matched by DecodeChannel are only
				// ever marked selected here, so earlier selections stay.
				if (value != null)
				{
					List<ITVPlayer> tvPlayerList = value;
					foreach (ITVPlayer tvPlayer in tvPlayerList)
					{
						// The work is players times shapes; with 4 players and 16 screens, that is
						// 64 comparisons.
						foreach (Shape sh in ucChannelSelect.Shapes)
						{
							ScreenShape ss = sh as ScreenShape;
							// Screens match by decode channel rather than by player object, so a
							// player on channel 5 selects every screen whose DecodeChannel is 5.
							if (ss.DecodeChannel == tvPlayer.DecodeChannel)
							{
								ss.Selected = true;
							}
						}
					}
				}
			}
		}

		public string PatrolName
		{
			get
			{
				// Trimmed on read only; the setter stores the text as given.
				return this.tbPatrolName.Text.Trim();
            }
            set
            {
                this.tbPatrolName.Text = value;
            }
        }

		public int PatrolInterval
		{
			get
			{
				// DecimalPlaces stays at its default of 0 and the setter only takes an int, so the
				// value is whole and the cast loses nothing; a box showing 120 returns exactly
				// 120.
				return (int)this.patrolInterval.Value;
			}
			set
			{
				// Values outside 30 to 90000 seconds make NumericUpDown throw.
				this.patrolInterval.Value = value;
			}
		}

		public void InitWall(LocalScreenWall wall)
		{
			// The wall must be set before ShowAllScreen draws its screens.
			ucChannelSelect.Wall = wall;
			ucChannelSelect.ShowAllScreen();
		}
	}
}
