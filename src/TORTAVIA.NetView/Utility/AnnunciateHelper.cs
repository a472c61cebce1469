/*
 * Gives static access to the announcement bitmap and to one process-wide image list, which stays
 * null until a caller sets it.
 */
using System.Windows.Forms;
using System.Drawing;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility {
    public class AnnunciateHelper {
        private static ImageList m_AnnunciateImageList;
        /// <summary>
        /// 得到通知公告图片
        /// </summary>
        public static Image GetAnnunciateImage() {
            return ResourceService.GetBitmap("TORTAVIA.NetView.AnnunciateJPG");
        }
        /// <summary>
        /// Loads the same bitmap resource key as GetAnnunciateImage.
        /// </summary>
        public static Image GetAnnunciateIcon() {
            return ResourceService.GetBitmap("TORTAVIA.NetView.AnnunciateJPG");
        }
        public static ImageList AnnunciateImageList {
            get {
                return m_AnnunciateImageList;
            }
            set{
                m_AnnunciateImageList = value;
            }
        }
    }
}
