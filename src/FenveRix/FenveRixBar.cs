/*
 * Supplies a toolbar picture entry for the flat map. Its images, caption and title come from
 * ResourceService by fixed keys, its ObjectType is FlatMapViewContent, and Run starts an
 * EditFlatMapCommand. Every getter does a fresh ResourceService lookup on each read and ignores
 * anything a setter was given, so callers cannot override the shown text or images through these
 * properties.
 */
using System;
using System.Text;
using System.ComponentModel.Design;
using ICSharpCode.Core;
using System.Drawing;
using TORTAVIA.NetView.AddIn;

namespace FenveRix
{
    public class FenveRixBar: IPictrueShow,ICommand
    {
        string m_Description = "";
        string m_Title = "";
        public FenveRixBar()
        {
        }

        #region IPictrueShow 成员

        /// <summary>
        /// Background image of the entry, looked up by key on every read; assignments have no
        /// effect on what is returned.
        /// </summary>
        public Image BackImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.GreenMore");
            }
            set
            {

            }
        }

        public Image ShowImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.LocalMap");
            }
            set
            {

            }
        }

        /// <summary>
        /// Creates a new EditFlatMapCommand on each call and runs it at once without giving it an
        /// owner.
        /// </summary>
        public void Run()
        {
            (new EditFlatMapCommand()).Run();
        }

        public string Description
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.Caption.FlatMap");
            }
            set
            {
                m_Description = value;
            }
        }

        public string Title
        {
            get
            {
                return ResourceService.GetString("TORTAVIA.NetView.FlatMap.BitMap");
            }
            set
            {
                m_Title = value;
            }
        }

        public Image SmallImage
        {
            get
            {
                return ResourceService.GetBitmap("TORTAVIA.NetView.BigToolPanel.LocalMap_24");
            }
            set
            {

            }
        }
        #endregion

        #region IPictureShow成员

        /// <summary>
        /// Names the view content type this entry stands for; the setter ignores its value, so the
        /// type is always FlatMapViewContent.
        /// </summary>
        public Type ObjectType
        {
            get
            {
                return typeof(FlatMapViewContent);
            }
            set
            {

            }
        }

        #endregion

        #region ICommand 成员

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
