/*
 * Holds transcoding settings as plain data, with no logic beyond field access. TranscodeTemplate
 * describes one template: its name and ID, the source and destination codec types, their frame
 * rates, the destination resolution and code rate, and the encoder devices attached to it.
 * TemplateAndEncoder pairs one template with a separate list of encoder devices. Every setter
 * stores its value without checks, so callers must keep ranges and nulls valid.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;


namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    /// <summary>
    /// 某转码模板对象
    /// </summary>
    public class TranscodeTemplate
    {
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public string ID
        {
            get { return m_ID; }
            set { m_ID = value; }
        }

        public CodeKinds Kind
        {
            get { return m_Kind; }
            set { m_Kind = value; }
        }

        public CodeType SrcType
        {
            get { return m_SrcType; }
            set { m_SrcType = value; }
        }

        /// <summary>
        /// Starts at 1 through its field initializer; the setter accepts zero or negative values
        /// unchanged.
        /// </summary>
        public int SrcFrameRate
        {
            get { return m_SrcFrameRate; }
            set { m_SrcFrameRate = value; }
        }

        public CodeType DstType
        {
            get { return m_DstType; }
            set { m_DstType = value; }
        }

        public int DstFrameRate
        {
            get { return m_DstFrameRate; }
            set { m_DstFrameRate = value; }
        }

        public CodeResolution DstResolution
        {
            get { return m_DstResolution; }
            set { m_DstResolution = value; }
        }
        

        /// <summary>
        /// The destination code rate is kept as text and starts empty, so a numeric value must be
        /// parsed wherever it is used.
        /// </summary>
        public string DstCodeRate
        {
            get { return m_DstCodeRate; }
            set { m_DstCodeRate = value; }
        }

        /// <summary>
        /// A fresh collection is created for each template, so it is not null unless a caller
        /// assigns null through this setter.
        /// </summary>
        public IDNameCollection<EncoderDevice> EncoderDevices
        {
            get { return m_EncoderDevices; }
            set { m_EncoderDevices = value; }
        }
                
        #region Private Fields

        private string m_Name = "";

        #region Gis
        private string m_ID = "";
        private CodeKinds m_Kind;
        private CodeType m_SrcType;
        private int m_SrcFrameRate = 1;
        private CodeType m_DstType;
        private int m_DstFrameRate = 1;
        private CodeResolution m_DstResolution;
        private string m_DstCodeRate = "";
        

        private IDNameCollection<EncoderDevice> m_EncoderDevices = new IDNameCollection<EncoderDevice>();
        #endregion
        #endregion
    }

    /// <summary>
    /// 编码器选中的模板对象
    /// </summary>
    public class TemplateAndEncoder
    {
        /// <summary>
        /// Stays null until a caller assigns a template, so readers must check it first.
        /// </summary>
        public TranscodeTemplate Template
        {
            get { return m_Template; }
            set { m_Template = value; }
        }

        /// <summary>
        /// Separate from Template.EncoderDevices: adding devices here does not change the
        /// template's own collection.
        /// </summary>
        public List<EncoderDevice> TempListViewDevice
        {
            get { return m_TempListViewDevice; }
            set { m_TempListViewDevice = value; }
        }

        #region Private Fields
        private TranscodeTemplate m_Template;
        /// <summary>
        /// Each instance gets its own empty list, so two instances never share device entries
        /// unless one list is assigned to both.
        /// </summary>
        private List<EncoderDevice> m_TempListViewDevice = new List<EncoderDevice>();
        #endregion
    }

    

}
