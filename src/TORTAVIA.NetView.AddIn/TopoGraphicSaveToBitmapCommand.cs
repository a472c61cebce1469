/*
 * Saves the current topology picture as a PNG file chosen through a save dialog. The suggested
 * file name comes from the office or the device being shown, depending on the parent control's
 * ShowDeviceType. The chosen path is forced to end in .png before TopographicView.SaveToBitmap
 * writes it.
 */
using System;
using System.Text;
using ICSharpCode.Core;
using System.Windows.Forms;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class TopoGraphicSaveToBitmapCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            TopographicView topoview = this.Owner as TopographicView;
            if (topoview != null)
            {
                SaveFileDialog sfd=new SaveFileDialog();
                sfd.DefaultExt = "png";
                sfd.Filter = "PNG(*.PNG)|*.png";
                sfd.Title = ResourceService.GetString("TORTAVIA.NetView.Zxvnms.TopoGraphic.SaveToBitmap");
                // Assumes the view's direct parent is the TopoGraphicControl. The suggested name
                // has the form Name(ID).ShowType; for example, office X with ID 7 in OfficeOnly
                // mode gives X(7).OfficeOnly.
                ShowType type = (topoview.Parent as TopoGraphicControl).ShowDeviceType;
                switch (type)
                {
                    case ShowType.OfficeOnly:
                    case ShowType.PlatformOnly:
                        sfd.FileName = topoview.CurrentOffice.Name+"(" + topoview.CurrentOffice.ID + ")."+type.ToString();
                        break;
                    case ShowType.OtherDevice:
                        if (topoview.Device != null)
                        {
                            sfd.FileName = topoview.Device.Name + "(" + topoview.Device.ID + ")." + type.ToString();
                        }
                        else
                        {
                            MessageService.ShowError("尚未生成拓扑图，无法保存！");
                            return;
                        }
                        break;
                }
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    string savefileName = sfd.FileName;
                    string str22 = ".png";
                    // Appends .png unless the name already ends with it, ignoring case: a.PNG
                    // stays as it is, and a.png.bak becomes a.png.bak.png.
                    if ((savefileName.ToLower().IndexOf(str22) == -1) || ((savefileName.ToLower().LastIndexOf(str22) != (savefileName.Length - str22.Length))))
                    {
                        savefileName = savefileName + ".png";
                    }
                    topoview.SaveToBitmap(savefileName);
                }
            }

        }
    }
}
