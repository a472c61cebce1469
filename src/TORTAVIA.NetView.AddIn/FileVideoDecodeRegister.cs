/*
 * Builds file-playback decoders, either empty or filled from a DataSet with a "parameters" table
 * and a "filereplay" table. Any exception during the build is logged and gives null instead of a
 * decoder.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class FileVideoDecodeRegister:IVideoDecodeRegister,IIDName
    {
        #region IVideoDecodeRegister 成员
        public IVideoDecode CreateVideoDecode()
        {
            return new FileVideoDecode();
        }

        /// <summary>
        /// Sets fields only when "parameters" has exactly one row. Otherwise it returns a default
        /// FileVideoDecode with nothing set. A missing table gives null from the Tables indexer
        /// rather than an exception. A null ds throws inside the try and therefore returns null.
        /// </summary>
        public IVideoDecode CreateVideoDecodeFromDataSet(DataSet ds)
        {
            try
            {
                FileVideoDecode videoDecode = new FileVideoDecode();
                DataTable dtPara = ds.Tables["parameters"];
                if (dtPara != null && dtPara.Rows.Count == 1)
                {
                    DataTable dtFileReplay = ds.Tables["filereplay"];
                    // File details are read only from a single-row "filereplay" table. In every
                    // other case they are skipped, while state and sound are still read from
                    // "parameters".
                    if (dtFileReplay != null && dtFileReplay.Rows.Count == 1)
                    {
                        videoDecode.FileName = dtFileReplay.Rows[0]["filename"].ToString();
                        // Columns["name"] != null and Columns.Contains test the same thing: each
                        // optional column is read only if it is present.
                        if (dtFileReplay.Columns["fileSize"] != null)
                            videoDecode.FileSize = dtFileReplay.Rows[0]["fileSize"].ToString();
                        if (dtFileReplay.Columns.Contains("percent"))
                            videoDecode.Progress = int.Parse(dtFileReplay.Rows[0]["percent"].ToString()); 
                        if (dtFileReplay.Columns.Contains("speed"))
                            videoDecode.PlaySpeed = Convert.ToInt32(dtFileReplay.Rows[0]["speed"]);
                        if (dtFileReplay.Columns.Contains("state"))
                            videoDecode.PlayingState = (FilePlayingState)int.Parse(dtFileReplay.Rows[0]["state"].ToString());
                        if (dtFileReplay.Columns["puId"] != null)
                            videoDecode.PUID = dtFileReplay.Rows[0]["puId"].ToString();
                        if (dtFileReplay.Columns.Contains("CameraID"))
                            videoDecode.CameraID = dtFileReplay.Rows[0]["CameraID"].ToString();
                        if (dtFileReplay.Columns["puIp"] != null)
                            videoDecode.PUIP = dtFileReplay.Rows[0]["puIp"].ToString();
                        if (dtFileReplay.Columns["puPort"] != null)
                            videoDecode.PUPort = Convert.ToInt32(dtFileReplay.Rows[0]["puPort"].ToString());
                        if (dtFileReplay.Columns["cameraPort"] != null)
                            videoDecode.CameraPort = Convert.ToInt32(dtFileReplay.Rows[0]["cameraPort"].ToString());
                    }
                    // decState is required. A missing column or a value that is not numeric
                    // throws, is caught, and the method returns null.
                    videoDecode.State = (DecodeState)Convert.ToInt32(dtPara.Rows[0]["decState"].ToString());
                    if (dtPara.Columns.Contains("sound"))
                    {
                        string sound = dtPara.Rows[0]["sound"].ToString();
                        // The match is case-sensitive: "1" or "true" turns sound on, while "True",
                        // "0" or an empty value turns it off.
                        bool bsound = (sound == "1" || sound == "true") ? true : false;
                        videoDecode.SetSound(bsound);
                    }
                }
                // Reached even when the row checks failed, so the caller gets a decoder with
                // default values rather than null.
                return videoDecode;
            }
            catch (Exception ex)
            {
                ICSharpCode.Core.LoggingService.Error(ex);
                return null;
            }
        }

        #endregion

        #region IIDName 成员
        public string ID
        {
            // Fixed identifier for this register; TimingVideoDecodeRegister returns "0".
            get { return "1"; }
        }

        public string Name
        {
            get { return "FileVideoDecodeRegister"; }
        }
        #endregion
    }
}
