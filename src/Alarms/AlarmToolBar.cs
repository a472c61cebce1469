/*
 * Presents the alarm view as a tool-panel entry by implementing IPictrueShow and ICommand. Its
 * images, description and title are fetched from ResourceService on every read, so they follow the
 * current resources rather than any assigned value. Run starts an AlarmsViewCommand, and
 * ObjectType reports AlarmsViewContent as the type tied to this entry.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Drawing;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
using TORTAVIA.NetView.Galnolio.AlarmView;
namespace Alarms
{
    public class AlarmToolBar:IPictrueShow, ICommand
    {
        private string m_Description = "";

        public Image BackImage
        {
            get
            {
                // The setter below is empty, so assigning BackImage leaves this getter's result
                // unchanged.
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.DarkBlue");
            }

            set
            {

            }
        }

        public Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.Alarm");
            }
            set
            {

            }
        }

        /// <summary>
        /// Each call builds a new AlarmsViewCommand and runs it at once; nothing is kept between
        /// calls.
        /// </summary>
        public void Run()
        {
            new AlarmsViewCommand().Run();
        }

        public string Description
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.Alarms");
            }
            set
            {
                this.m_Description  =value;
            }
        }

        private string m_Title = "";
        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Zxvnms.AlarmView.View");
            }
            set
            {
                this.m_Title = value;
            }
        }

        public Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.Alarm_24");
            }
            set
            {

            }
        }

        #region ICommand 成员

        public Type ObjectType
        {
            get
            {
                // A type object, not an instance, is returned; the empty setter ignores
                // assignments.
                return typeof(AlarmsViewContent);
            }
            set
            {
            }
        }

        public object Owner
        {
            get
            {
                throw new Exception("The method or operation is not implemented.");
            }
            set
            {
                throw new Exception("The method or operation is not implemented.");
            }
        }

        public event EventHandler OwnerChanged;

        #endregion

    }
}
