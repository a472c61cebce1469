/*
 * Builds timing decoders, either empty or filled from a DataSet's "parameters" and optional
 * "realplay" tables. Any exception during the build is logged and gives null.
 */
using System;
using System.Data;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace TORTAVIA.NetView.AddIn
{
    public class TimingVideoDecodeRegister:IVideoDecodeRegister,IIDName
    {
        #region IVideoDecodeRegister 成员
        public IVideoDecode CreateVideoDecode()
        {
            return new TimingVideoDecode();
        }

        /// <summary>
        /// Unlike the file register, this accepts any number of rows above zero and reads only the
        /// first row of each table.
        /// </summary>
        public IVideoDecode CreateVideoDecodeFromDataSet(DataSet ds)
        {
            try
            {
                TimingVideoDecode videoDecode = new TimingVideoDecode();
                DataTable dtPara = ds.Tables["parameters"];
                // With no "parameters" table, or one with no rows, a default TimingVideoDecode is
                // returned with nothing set.
                if (dtPara != null)
                {
                    if (dtPara.Rows.Count > 0)
                    {
                        DataTable dtReal = ds.Tables["realplay"];
                        if (dtReal != null)
                        { 
                            // Skipped when "realplay" is missing or empty, and in that case only
                            // state and sound are set.
                            if (dtReal.Rows.Count > 0)
                            {
                                // puId and channel are required once realplay has a row. A missing
                                // column, or a channel such as "" or "abc", throws and the method
                                // returns null.
                                videoDecode.PUID = dtReal.Rows[0]["puId"].ToString();
                                // Port takes its value from the "channel" column.
                                videoDecode.Port = int.Parse(dtReal.Rows[0]["channel"].ToString());

                                // puIp and puPort are optional and are read only when their
                                // columns exist.
                                if (dtReal.Columns.Contains("puIp"))
                                    videoDecode.PuIP = dtReal.Rows[0]["puIp"].ToString();
                                if (dtReal.Columns.Contains("puPort"))
                                    videoDecode.PuPort = int.Parse(dtReal.Rows[0]["puPort"].ToString());
                            }
                        }

                        // decState is required whenever parameters has a row. Its number is cast
                        // to DecodeState without a range check.
                        videoDecode.State =(DecodeState)Convert.ToInt32(dtPara.Rows[0]["decState"].ToString());
                        if (dtPara.Columns.Contains("sound"))
                        {  
                            string sound = dtPara.Rows[0]["sound"].ToString();
                            // The match is case-sensitive: only "1" or "true" turns sound on.
                            bool bsound = (sound == "1" || sound =="true") ? true : false;
                            videoDecode.SetSound(bsound);
                        }
                    }
                }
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
            // Fixed identifier for this register; FileVideoDecodeRegister returns "1".
            get { return "0"; }
        }

        public string Name
        {
            get { return "TimingVideoDecodeRegister"; }
        }
        #endregion
    }
}
