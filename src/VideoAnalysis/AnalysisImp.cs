/*
 * Declares the contracts of a video analysis module: two enums whose Description attributes carry
 * resource keys, a sequentially laid out struct wrapping one int result, and three interfaces.
 * IAnalysis pairs readable settings (mode, alarm type, status, draw flag, handle) with
 * int-returning operations that each take a handle as their first argument. IAnalysisEditor
 * receives a CameraAnalysis to edit and raises AnalysisChanged, while ICanUploadFlowCount exposes
 * direction arrow coordinates and flow counts.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Xml.Serialization;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Proxy;
using NETVIEWPLAYERADVLib;
using System.Windows.Forms;
using TORTAVIA.ViewPlay;
using System.Drawing.Imaging;
using ICSharpCode.Core;

namespace VideoAnalysis
{
    /// <summary>
    /// The Description values are dotted keys of the same form AnalysisStringHelper passes to
    /// ResourceService.GetString; On is 0 and Off is 1.
    /// </summary>
    public enum AnalysisStatus
    {
        [Description("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Enum.AnalysisStatus.On")]
        On = 0,

        [Description("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Enum.AnalysisStatus.Off")]
        Off = 1
    }

    /// <summary>
    /// Yes is 1 and No is 0, the opposite numbering to AnalysisStatus, so the two enums must not be
    /// converted into each other by integer value.
    /// </summary>
    public enum AnalysisDraw
    {
        [Description("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Enum.AnalysisDraw.Yes")]
        Yes = 1,

        [Description("TORTAVIA.NetView.Galnolio.IntelligentVideoAnalysis.VideoAnalysis.Enum.AnalysisDraw.No")]
        No = 0
    }

    /// <summary>
    /// Sequential layout fixes the position of packOut when the struct is marshalled to or from
    /// unmanaged memory.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct INT_RESULT
    {
        public int packOut;
    }

    public interface IAnalysis : TORTAVIA.NetView.Module.IIDName
    {
        int Mode { get;}
        int AlarmType { get;}
        AnalysisStatus AnalysisStatus { get;set;}
        AnalysisDraw IsDrawInVideo { get;set;}
        int Handle {get;set;}

        IAnalysis GenerateNewInstance();
        IntPtr GetParamPointer();

        int CreateObject(int mode);
        int SetParams(int handle, IntPtr param);
        int Initialize(int handle);
        int SetCallBack(int handle, int mode, Delegate callback);
        int Analize(int handle, int mode, int isDraw, int pImage, int size, int width, int height);
        int Pause(int handle);
        int Resume(int handle);
        int Uninitialize(int handle);    
    }

    public interface IAnalysisEditor
    {
        void Init(CameraAnalysis ca, bool isNew);
        void UnInit();
        event EventHandler AnalysisChanged;
    }

    public interface ICanUploadFlowCount
    {
        int DirectionStartX { get; set; }
        int DirectionStartY { get; set; }
        int DirectionEndX { get; set; }
        int DirectionEndY { get; set; }
        int[] GetDiffFlowCount();
        void StopTimerForUpload();
        void SetGraphicsConfigDataArrow(int x1, int y1, int x2, int y2);
        int[] GetGraphicsConfigDataArrow();
        bool ToRenewInstanceForResetFlowCount { get; set; }
    }
}
