/*
 * Queues downloads for the files selected in the file search list. It reaches that list through
 * the FileSearchViewContent singleton and asks for a save path when one file is selected or for a
 * target folder when several are. The chosen path is written into each selected item's
 * FileForDownLoadAndPlay tag, and a new DownloadState wrapping that tag is added to the shared
 * StaticCollection. Any exception is shown through MessageService instead of propagating.
 */
using System;
using System.Windows.Forms;
using TORTAVIA.NetView.AddIn;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.Core;

namespace SearchAddIns.FileSearch
{
    /// <summary>
    /// 系统自带另存为，不使用
    /// </summary>
    class DownLoadNewCommand : AbstractMenuCommand
    {
        public override void Run()
        {
            try
            {
                FileSearchControl fileSearchControl;
                FileSearchListView listViewControl;   
                ListView list; 
                // The view's Control must be a FileSearchControl. If it is not, the cast gives
                // null, the next line throws, and the catch below reports the error.
                fileSearchControl = (FileSearchViewContent.Instance.Control as FileSearchControl);
                listViewControl = fileSearchControl.fileSearchListView;            
				list = listViewControl.listView1;
                if (list.SelectedItems.Count != 0)
                {
                    if (list.SelectedItems.Count == 1)
                    {
                        SaveFileDialog saveFileDialog1 = new SaveFileDialog();
                        // Only the .zv filter is offered. FilterIndex counts from 1, so 1 selects
                        // it.
                        saveFileDialog1.Filter = "ZV(*.zv)|*.zv";
                        saveFileDialog1.FilterIndex = 1;
                        saveFileDialog1.FileName = PathAndNameValid.ReplaceFileName(list.SelectedItems[0].SubItems[0].Text);
                        DialogResult dr = saveFileDialog1.ShowDialog();
                        if (dr == DialogResult.OK)
                        {
                            FileForDownLoadAndPlay file = (list.SelectedItems[0].Tag as FileForDownLoadAndPlay);
                            // The path is written onto the tag object itself, so the list item's
                            // FileForDownLoadAndPlay now carries the download target as well.
                            file.DownLoadPath = saveFileDialog1.FileName;

                            DownloadState state = new DownloadState();
                            state.FileDetail = file;

                            StaticCollection.Instance.Collection.Add(state);
                        }
                    }
                   else if (list.SelectedItems.Count > 1)
                   {
                       FolderBrowserDialog f = new FolderBrowserDialog();
                       DialogResult dr = f.ShowDialog();
                       if (dr == DialogResult.OK)
                       {
                           foreach (ListViewItem lvi in list.SelectedItems)
                           {
                               FileForDownLoadAndPlay file = (lvi.Tag as FileForDownLoadAndPlay);
                               // The target joins the chosen folder and the file's own FileName
                               // with a backslash. For example, folder D:\Rec and file cam1.zv
                               // give D:\Rec\cam1.zv.
                               file.DownLoadPath = f.SelectedPath + "\\" + file.FileName;
                               
                               DownloadState state = new DownloadState();
                               state.FileDetail = file;
                               
                               // Each selected item gets its own DownloadState, so selecting three
                               // files adds three entries to the collection.
                               StaticCollection.Instance.Collection.Add(state);
                           }                          
                       }
                   }

                }

            }
            catch (System.Exception error)
            {
                MessageService.ShowError(error.Message);
            }
        }
    }
}
