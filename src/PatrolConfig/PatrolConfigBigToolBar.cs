/*
 * Big-toolbar entry for video patrol configuration that implements both the add-in picture-display
 * and command contracts. Its background, main and small icons, caption and title are all looked up
 * in ResourceService by key on each read. Running it launches the patrol configuration command,
 * and it names PatrolViewContent as its object type.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Resources;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.Core;
namespace PatrolConfig
{
    public class PatrolConfigBigToolBar : IPictrueShow, ICommand
    {
        /// <summary>
        /// Each image getter fetches its bitmap by resource key on every read; the empty setters
        /// mean assigned images never replace them.
        /// </summary>
        public Image BackImage
        {
            get { return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.GreenMore"); }
            set { }
        }

        public Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.PatrolConfig");
            }
            set { }
        }

        /// <summary>
        /// Builds a new ShowPatrolConfigCommand for each call and runs it.
        /// </summary>
        public void Run()
        {
            new ShowPatrolConfigCommand().Run();
        }

        private string m_Description = "";
        /// <summary>
        /// The getter always returns the localized caption string from resources, whatever was set.
        /// </summary>
        public string Description
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.VideoPatrol");
            }
            set { m_Description = value; }
        }

        private string m_Title = "";
        public string Title
        {
            get
            {
                return ResourceService.GetString("XML.MainMenu.VideoPatrol");
            }
            set { m_Title = value; }
        }

        public Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.PatrolConfig_24");
            }
            set { }
        }

        /// <summary>
        /// Always reports PatrolViewContent; the setter discards any value.
        /// </summary>
        public Type ObjectType
        {
            get
            {
                return typeof(PatrolViewContent);
            }
            set { }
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
    }
}
