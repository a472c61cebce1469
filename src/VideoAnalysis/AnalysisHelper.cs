/*
 * Connects live camera video to native analysis instances and turns their results into alarms.
 * InitAnalysis starts the analysis service, and StartAnalysis creates, configures and attaches a
 * callback to a native instance for each entry in GeneralHelper.CameraAnalysisList.
 * StartVideoCallback routes decoded frames into OnVideoCallBack, which draws a rule being
 * configured and feeds the frame to the camera's active analyses. Native results return through
 * OnAnalysisCallBack and go to ProtocolSender. ModifyAnalysisObject applies single edits and
 * raises AnalysisModified, the player helpers keep one ViewPlay per camera in a shared dictionary,
 * and two XML methods save and reload the analysis list.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Proxy;
using TORTAVIA.NetView.UI;
using TORTAVIA.NetView.Utility;
using TORTAVIA.NetView.Utility.Base;
using VideoCallback;
using ICSharpCode.Core;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Runtime.InteropServices;

namespace VideoAnalysis
{
	public class AnalysisHelper
	{
		/// <summary>
		/// Delegate handed to the video source by StartVideoCallback; it is kept in a static field
		/// so the same instance can be passed to RemoveHandlerInternal in StopVideoCallback.
		/// </summary>
		static VideoCallback.VideoCallback.VideoCallBackPtototype m_VideoCallBack;
		/// <summary>
		/// Created once, by InitAnalysis or StartAnalysis, whichever runs first; StartAnalysis
		/// and ModifyAnalysisObject register whatever instance this holds at that moment.
		/// </summary>
		static VideoAnalysisDll.AnalysisCallBack m_AnalysisCallback;

		public delegate void AnalysisModifiedEventHandler(object sender, AnalysisModifiedEventArgs e);

		/// <summary>
		/// Raised only by ModifyAnalysisObject, with outcome Null, Exist, Created or Modified; the
		/// sender argument is always null.
		/// </summary>
		public static event AnalysisModifiedEventHandler AnalysisModified;
		
		static void OnAnalysisModified(object sender, AnalysisModifiedEventArgs e)
		{
			// With no subscribers the event field is null, and invoking it would throw.
			if (AnalysisModified != null)
			{
				AnalysisModified(sender, e);
			}
		}

		public static void StartVideoCallback()
		{
			// The delegate is created on the first call only, so later calls register the same
			// instance again.
			if (null == m_VideoCallBack)
			{
				m_VideoCallBack = new VideoCallback.VideoCallback.VideoCallBackPtototype(OnVideoCallBack);
			}
			VideoCallback.VideoCallback.AddHandlerInternal(m_VideoCallBack);

			System.GC.Collect(0);
			System.GC.WaitForPendingFinalizers();

			LoggingService.Debug("加入视频智能分析的视频回调");
		}

		public static void StopVideoCallback()
		{
			// Removes the instance registered by StartVideoCallback; KeepAlive keeps that delegate
			// reachable at least until this point.
			VideoCallback.VideoCallback.RemoveHandlerInternal(m_VideoCallBack);
			System.GC.KeepAlive(m_VideoCallBack);

			LoggingService.Debug("去除视频智能分析的视频回调");
		}

		/// <summary>
		/// Creates the shared analysis callback if needed and starts the service; per-camera setup
		/// is left to StartAnalysis.
		/// </summary>
		public static void InitAnalysis()
		{
			if (null == m_AnalysisCallback)
			{
				m_AnalysisCallback = new VideoAnalysisDll.AnalysisCallBack(OnAnalysisCallBack);
			}
			StartServer();
		}

		/// <summary>
		/// Tries StartSvrModule up to five times, and only an exception counts as a failure, since
		/// the returned code is logged but not checked. The result is the number of attempts left:
		/// 5 when the first try succeeds, 3 when two throws come before a success, and 0 when all
		/// five throw.
		/// </summary>
		public static int StartServer()
		{
			int nRetryTimes = 5;
			while (nRetryTimes > 0)
			{
				try
				{
					int nRet = BaseAnalysis.StartSvrModule();
					LoggingService.Debug("Start analysis service, result: " + nRet.ToString());
				}
				catch (System.Exception)
				{
					nRetryTimes--;
					LoggingService.Debug("Start analysis server failed now!");
					continue;
				}

				// Reached only when StartSvrModule returned without throwing.
				break;
			}
			// 5 - nRetryTimes counts failed attempts, not total attempts.
			LoggingService.Debug("Start analysis service finished, retry times:" + (5 - nRetryTimes).ToString());

			return nRetryTimes;
		}

		/// <summary>
		/// Brings each listed analysis to a running native instance: create one if it has no handle
		/// yet, then set parameters, initialize and attach m_AnalysisCallback. Existing handles are
		/// reused, so a second call reapplies parameters and initialization to the same instance.
		/// </summary>
		public static void StartAnalysis()
		{
			if (null != GeneralHelper.CameraAnalysisList && 0 < GeneralHelper.CameraAnalysisList.Count)
			{
                IAnalysis analysis;
                int nHandle;
                IntPtr intPtr;
				foreach (CameraAnalysis ca in GeneralHelper.CameraAnalysisList)
				{
                    analysis = ca.Analysis;

                    //创建
                    if (0 == analysis.Handle)
                    {
                        nHandle = analysis.CreateObject(analysis.Mode);
                        LoggingService.Debug("Handle: " + nHandle.ToString());
                        if (0 == nHandle)
                        {
                            // A create that returns handle 0 ends the whole method, so entries
                            // later in the list get no setup on this call.
                            return;
                        }
                        analysis.Handle = nHandle;
                    }

                    //设置参数
                    intPtr = analysis.GetParamPointer();
                    LoggingService.Debug("GetParamPointer, IntPtr: " + intPtr.ToString());
                    // The codes returned by SetParams, Initialize and SetCallBack are only logged
                    // and never stop the sequence.
                    int nSetParamsRet = analysis.SetParams(analysis.Handle, intPtr);
                    LoggingService.Debug("Set Params: " + nSetParamsRet.ToString());

                    //初始化
                    int nInitRet = analysis.Initialize(analysis.Handle);
                    LoggingService.Debug("Initialize: " + nInitRet.ToString());

                    if (null == m_AnalysisCallback)
                    {
                        m_AnalysisCallback = new VideoAnalysisDll.AnalysisCallBack(OnAnalysisCallBack);
                    }
                    int nSetCallBackRet = analysis.SetCallBack(analysis.Handle, analysis.Mode, m_AnalysisCallback);
                    LoggingService.Debug("SetCallBack: " + nSetCallBackRet.ToString());
                }
			}
		}

        /// <summary>
        /// Shuts down the service started by StartServer and returns its code unchanged.
        /// </summary>
        public static int CloseServer()
        {
            int ret = BaseAnalysis.CloseSvrModule();
            LoggingService.Debug("Close Server: " + ret.ToString());
            return ret;
        }

		/// <summary>
		/// Pauses only analyses whose status is On. Their handles are kept, so a later
		/// StartAnalysis reuses them instead of creating new instances.
		/// </summary>
		public static void StopAnalysis()
		{
            //当取消设置时候，实例存在，但未初始化
            int uninitializeResult;
            foreach (CameraAnalysis ca in GeneralHelper.CameraAnalysisList)
            {
                if (ca.Analysis.AnalysisStatus == AnalysisStatus.On)
                {
                    uninitializeResult = ca.Analysis.Pause(ca.Analysis.Handle);
                    LoggingService.Debug("Uninitialize: " + uninitializeResult.ToString());
                }
            }

            // OnVideoCallBack checks this instance for null on every frame, so clearing it ends
            // the configuration overlay.
            BeingConfiguredAnalysis.Instance = null;
		}

		/// <summary>
		/// Teardown order: analyses are paused before the service is closed, and the frame callback
		/// is removed before the players are stopped and freed.
		/// </summary>
		public static void Release()
		{
			StopAnalysis();

            CloseServer();

			StopVideoCallback();
			System.GC.KeepAlive(m_VideoCallBack);

			StopAndReleaseAllVideos();

			// Holds the analysis callback reachable until every earlier teardown step has
			// returned.
			System.GC.KeepAlive(m_AnalysisCallback);
		}

		/// <summary>
		/// Frame handler. It returns -1 for an empty buffer, an unknown camera or any unhandled
		/// exception, and 0 otherwise; the buffer address arrives as a 32-bit integer and is passed
		/// unchanged to drawing and analysis.
		/// </summary>
		public static int OnVideoCallBack(string cameraID, Int32 bufferPtr, Int32 size, Int32 width, Int32 height,Int32 puType)
		{
			if (0 == bufferPtr || 0 == size)
			{
				return -1;
			}

			try
			{
                //当BeingConfiguredAnalysis.Instance配置规则时，不处理视频回调数据
                int onlyDrewFlag = -1;
                BaseAnalysis ba = BeingConfiguredAnalysis.Instance;
                if (null != ba && null != BeingConfiguredAnalysis.Camera && BeingConfiguredAnalysis.Camera.ID == cameraID)
                {
                    // The overlay is drawn only while the configured analysis is not running,
                    // meaning it is switched Off or has no native handle.
                    if (AnalysisStatus.Off == ba.AnalysisStatus || ba.Handle == 0)
                    {
                        // scope holds two corner points as x1, y1, x2, y2. When both points match,
                        // for example 10, 20, 10, 20, no rule has been set and nothing is drawn.
                        int[] scope = ba.GetGraphicsConfigData1();
                        if (scope[0] == scope[2] && scope[1] == scope[3])
                        {
                            //未加载检测规则，不绘制
                            onlyDrewFlag = 0;
                        }
                        else
                        {
                            // Mode 0 draws the region with kind 1 and the arrow from
                            // GetGraphicsConfigDataArrow with kind 2; other modes draw only the
                            // region, with kind 3.
                            if (0 == ba.Mode)
                            {
                                //绘制区域
                                int[] pl = (ba as ICanUploadFlowCount).GetGraphicsConfigDataArrow();
                                VideoAnalysisDll.ZXVN_Draw(bufferPtr, size, width, height, 1,
                                    new PointStruct(scope[0], scope[1]),
                                    new PointStruct(scope[2], scope[3]));
                                //绘制箭头
                                VideoAnalysisDll.ZXVN_Draw(bufferPtr, size, width, height, 2,
                                    new PointStruct(pl[0], pl[1]),
                                    new PointStruct(pl[2], pl[3]));
                            }
                            else
                            {
                                //绘制区域
                                VideoAnalysisDll.ZXVN_Draw(bufferPtr, size, width, height, 3,
                                    new PointStruct(scope[0], scope[1]),
                                    new PointStruct(scope[2], scope[3]));
                            }

                            onlyDrewFlag = 1;
                        }
                    }
                }

                // Any failure to look up the camera is treated as an unknown ID: it is logged and
                // answered with -1 before any analysis runs.
                CameraDevice camera = null;
                try
                {
                    var cameraList = ModuleManagerHelper.GetItems<CameraDevice>();
                    camera = cameraList[cameraID];
                }
                catch (System.Exception ex)
                {
                    LoggingService.Error("对应于该ID的摄像头不存在：" + cameraID);
                    return -1;
                }

                IList<IAnalysis> analysises = GeneralHelper.GetAnalysisList(camera);
                //首先，保证其他视频分析不被影响
                foreach (IAnalysis analysis in analysises)
                {
                    // A null entry ends the loop, so analyses listed after it get no frame.
                    if (null == analysis)
                    {
                        break;
                    }

                    // Only analyses that are registered in CameraAnalysisList, have a native
                    // handle and are not switched Off receive the frame.
                    if (!GeneralHelper.IsContainAnalysis(new CameraAnalysis(camera, analysis)) ||
                        0 == analysis.Handle || AnalysisStatus.Off == analysis.AnalysisStatus)
                    {
                        continue;
                    }

                    // While the rule is drawn on this frame, analyses of the configured instance's
                    // mode skip the frame; analyses of other modes still run.
                    if (1 == onlyDrewFlag && analysis.Mode == BeingConfiguredAnalysis.Instance.Mode)
                    {
                        continue;
                    }

                    // Each call is wrapped on its own, so a throwing analysis is logged and the
                    // others still get the frame.
                    try
                    {
                        // IsDrawInVideo is passed as 1 or 0.
                        analysis.Analize(analysis.Handle, analysis.Mode,
                                        Convert.ToInt32(analysis.IsDrawInVideo),
                                        bufferPtr, size, width, height);
                    }
                    catch (System.Exception ex)
                    {
                        LoggingService.Error("Analize回调失败,摄像头:" + camera.Name + "," + analysis.ToString());
                    }
                }
			}
			catch(Exception ex)
			{
                LoggingService.Error(ex + "\r\n 出错的摄像头是：" + cameraID);
				return -1;
			}

			return 0;
		}

		/// <summary>
		/// Native result handler. The handle identifies which camera analysis produced the result,
		/// and handles not found in the list are ignored.
		/// </summary>
		public static void OnAnalysisCallBack(int handle, int mode, IntPtr pResult)
		{
			CameraAnalysis ca = GeneralHelper.GetCameraAnalysis(handle);
			if (null == ca)
			{
				return;
			}

            INT_RESULT intResult;
			intResult = new INT_RESULT();
			// Copies the native result struct out of unmanaged memory. Only packOut is used; it
			// becomes the AlarmStatus that ProtocolSender maps to the alarm Action.
			intResult = (INT_RESULT)Marshal.PtrToStructure(pResult, typeof(INT_RESULT));
			ca.AlarmStatus = intResult.packOut;			

			ProtocolSender.SendProtocolAsync(ca);
		}

		/// <summary>
		/// Applies an edited analysis for cd and reports through AnalysisModified. Without a
		/// handle, it creates and registers a new instance unless an equal camera and analysis pair
		/// is already listed. With a handle, it either rebuilds the instance or only reapplies
		/// parameters. It returns false when no analysis is given, when the pair already exists or
		/// when CreateObject returns 0, and a failed create raises no event.
		/// </summary>
		public static bool ModifyAnalysisObject(CameraDevice cd, AnalysisChangedEventArgs e)
		{
            IAnalysis analysis = e.Analysis;
			if (null == analysis)
			{
				OnAnalysisModified(null, new AnalysisModifiedEventArgs(false, AnalysisDescription.Null));
				return false;
			}

			// Handle 0 means no native instance has been created for this analysis yet.
			if (0 == analysis.Handle)
			{
                CameraAnalysis ca = new CameraAnalysis(cd, analysis);
				if (!GeneralHelper.IsContainAnalysis(ca))
				{
					LoggingService.Debug("Create analysis...");

					//创建
                    int handle = analysis.CreateObject(analysis.Mode);
                    LoggingService.Debug("Handle: " + handle.ToString());
					if (0 == handle)
					{
						return false;
					}
                    analysis.Handle = handle;

					//设置参数
                    int setParamsRet = analysis.SetParams(analysis.Handle, analysis.GetParamPointer());
                    LoggingService.Debug("Set Params: " + setParamsRet.ToString());

					//初始化
                    int initRet = analysis.Initialize(analysis.Handle);
                    LoggingService.Debug("Initialize: " + initRet.ToString());

                    int setCallBackRet = analysis.SetCallBack(analysis.Handle, analysis.Mode, m_AnalysisCallback);
                    LoggingService.Debug("SetCallBack: " + setCallBackRet.ToString());

					// The pair is added only after CreateObject returned a nonzero handle, so this
					// path never lists an entry with handle 0.
					GeneralHelper.CameraAnalysisList.Add(ca);
					OnAnalysisModified(null, new AnalysisModifiedEventArgs(true, AnalysisDescription.Created));
					return true;
				}
				OnAnalysisModified(null, new AnalysisModifiedEventArgs(false, AnalysisDescription.Exist));
				return false;
			}

			LoggingService.Debug("Modify analysis...");

			//若为区域人流或者已经界面配置并且需要刷新实例，
			//重新创建实例并使用老实例的ID
			if (1 == analysis.Mode
                || ((0 == analysis.Mode && 
                (analysis as BaseAnalysis).IsConfigured &&
                (analysis as ICanUploadFlowCount).ToRenewInstanceForResetFlowCount)))
			{
				int uninitializeResult = analysis.Uninitialize(analysis.Handle);
                LoggingService.Debug("Uninitialize: " + uninitializeResult.ToString());

				int handle = analysis.CreateObject(analysis.Mode);
                LoggingService.Debug("New handle: " + handle.ToString());
				if (0 == handle)
				{
					return false;
				}
                analysis.Handle = handle;

                int setParamsRet = analysis.SetParams(analysis.Handle, analysis.GetParamPointer());
                LoggingService.Debug("Set Params: " + setParamsRet.ToString());

                int initRet = analysis.Initialize(analysis.Handle);
                LoggingService.Debug("Initialize: " + initRet.ToString());

                int setCallBackRet = analysis.SetCallBack(analysis.Handle, analysis.Mode, m_AnalysisCallback);
                LoggingService.Debug("SetCallBack: " + setCallBackRet.ToString());
			}
			else
			{
				//Set Params
				int setParamsRet = analysis.SetParams(analysis.Handle, analysis.GetParamPointer());
                LoggingService.Debug("Set Params: " + setParamsRet.ToString());
			}

			OnAnalysisModified(null, new AnalysisModifiedEventArgs(true, AnalysisDescription.Modified));

			return true;
		}

		/// <summary>
		/// A camera with several analyses is visited once per analysis, but GetVideo reuses its
		/// existing player.
		/// </summary>
		public static void InitAllVideos()
		{
			foreach (CameraAnalysis ca in GeneralHelper.CameraAnalysisList)
			{
				GetVideo(ca.CameraDevice, true);
			}
		}

		/// <summary>
		/// Keeps one ViewPlay per camera in CameraViewPlayDictionary. A new player is stored,
		/// initialized with the session's address, port and user, and started for cd. An existing
		/// player is restarted only when isNew is true and it is not already playing. The player is
		/// returned in both cases.
		/// </summary>
		public static ViewPlay GetVideo(CameraDevice cd,bool isNew)
		{
			ViewPlay vp = null;
			if(!GeneralHelper.CameraViewPlayDictionary.ContainsKey(cd))
			{
	
				vp =new ViewPlay();
				if(null!=vp)
				{
					GeneralHelper.CameraViewPlayDictionary.Add(cd,vp);
					vp.Initialize(ModuleManager.Instance.Context.IP, ModuleManager.Instance.Context.Port, ModuleManager.Instance.Context.User.ID);
                    vp.IsAutoContextMenu = false;
					vp.PlayVideo(cd);

				}
				
			}
			else
			{
				vp = GeneralHelper.CameraViewPlayDictionary[cd];
				if(isNew)
				{
					if(!vp.IsPlaying)
					{
						vp.PlayVideo();
					}
					
				}
			}
			return vp;
		}

        /// <summary>
        /// Cameras without a stored player are ignored, and no player is created here.
        /// </summary>
        public static void StartCurrentVideo(CameraDevice cd)
        {
            ViewPlay vp = null;
            if (GeneralHelper.CameraViewPlayDictionary.ContainsKey(cd))
            {
                vp = GeneralHelper.CameraViewPlayDictionary[cd];
                if (!vp.IsPlaying)
                {
                    vp.PlayVideo();
                }
            }
        }

		/// <summary>
		/// Resumes each stored player that is not playing; null entries are skipped.
		/// </summary>
		public static void StartAllVideos()
		{
			foreach (KeyValuePair<CameraDevice, ViewPlay> kvp in GeneralHelper.CameraViewPlayDictionary)
			{
				if (null != kvp.Value)
				{
                    if (!kvp.Value.IsPlaying)
                    {
                        kvp.Value.PlayVideo();
                    }
				}
			}
		}

        /// <summary>
        /// Stops the player whether or not IsPlaying is set, unlike StopAllVideos.
        /// </summary>
        public static void StopCurrentVideo(CameraDevice cd)
        {
			ViewPlay vp = null;
			if (GeneralHelper.CameraViewPlayDictionary.ContainsKey(cd))
			{
				vp = GeneralHelper.CameraViewPlayDictionary[cd];

                LoggingService.Info("开始关闭一路视频：" + cd.Name);
				vp.StopVideo();
                LoggingService.Info("已经关闭一路视频：" + cd.Name);
			}
        }

		public static void StopAllVideos()
		{
			foreach (KeyValuePair<CameraDevice, ViewPlay> kvp in GeneralHelper.CameraViewPlayDictionary)
			{
				if (null != kvp.Value)
				{
					if (kvp.Value.IsPlaying)
					{
                        LoggingService.Info("开始关闭一路视频：" + kvp.Key.ID);
                        // A 150 ms wait precedes each stop, so stopping four playing videos takes
                        // at least 600 ms.
                        System.Threading.Thread.Sleep(150);
						kvp.Value.StopVideo();
                        LoggingService.Debug("已经关闭一路视频：" + kvp.Key.ID);
					}
				}
			}
		}

        /// <summary>
        /// Full player teardown: each playing player is stopped, each non-null one is
        /// uninitialized, and the dictionary is emptied so that GetVideo creates fresh players
        /// afterwards.
        /// </summary>
        public static void StopAndReleaseAllVideos()
        {
            if (null != GeneralHelper.CameraViewPlayDictionary && 
                0 < GeneralHelper.CameraViewPlayDictionary.Count)
            {
                foreach (KeyValuePair<CameraDevice, ViewPlay> kvp in GeneralHelper.CameraViewPlayDictionary)
                {
                    if (null != kvp.Value)
                    {
                        if (kvp.Value.IsPlaying)
                        {
                            LoggingService.Info("开始关闭一路视频：" + kvp.Key.Name);
                            kvp.Value.StopVideo();
                            LoggingService.Debug("已经关闭一路视频：" + kvp.Key.ID);
                        }

                        // Errors from UnInitialize are swallowed, so the remaining players are
                        // still released and the dictionary is still cleared.
                        try
                        {
                            kvp.Value.UnInitialize();
                            LoggingService.Debug("已经释放一路视频：" + kvp.Key.ID);
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                }
            }

            GeneralHelper.CameraViewPlayDictionary.Clear();
        }
        
        /// <summary>
        /// Computed on each access from the current user's config directory, so saving and loading
        /// use the same Intelligent.xml for one user.
        /// </summary>
        private static string m_ConfigFilePath
        {
            get
            {
                string appCaptureDir = ModuleManager.Instance.Context.User.PropertyService.ConfigDirectory;

                return Path.Combine(appCaptureDir, "Intelligent.xml");
            }
        }

        /// <summary>
        /// Writes an Intelligent root holding one Camera element with an ID attribute per camera
        /// from GetCameraList. Inside each Camera, one element per analysis from GetAnalysisList is
        /// named after the analysis's runtime type and carries one attribute per public property
        /// marked LocalSaved. Any exception is logged, and the file is then not saved.
        /// </summary>
        public static void ConvertListToXml(IList<CameraAnalysis> cameraAnalysisList)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                XmlDeclaration xmldecl;
                xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement rootChild = xmlDoc.CreateElement("Intelligent");
                xmlDoc.InsertBefore(xmldecl, xmlDoc.DocumentElement);
                xmlDoc.AppendChild(rootChild);

                IList<CameraDevice> cameraList = GeneralHelper.GetCameraList();
                foreach (CameraDevice camera in cameraList)
                {
                    XmlElement cameraElement = xmlDoc.CreateElement("Camera");
                    cameraElement.SetAttribute("ID", camera.ID);

                    IList<IAnalysis> analysises = GeneralHelper.GetAnalysisList(camera);
                    foreach (IAnalysis analysis in analysises)
                    {
                        Type type = analysis.GetType();
                        // ConvertXmlToList uses this type name as the key to the registered
                        // template, so renaming an analysis class breaks the loading of files
                        // saved before the rename.
                        XmlElement analysisElement = xmlDoc.CreateElement(type.Name);
                        
                        PropertyInfo[] pis = type.GetProperties();
                        foreach (PropertyInfo propertyInfo in pis)
                        {
                            object[] attrs = propertyInfo.GetCustomAttributes(typeof(LocalSavedAttribute), false);
                            foreach (Object attr in attrs)
                            {
                                if (attr is LocalSavedAttribute)
                                {
                                    // Enums are stored as their integer value, so a member with
                                    // value 2 is written as "2", which is the form the
                                    // Convert.ToInt32 and Enum.ToObject path reads back on load.
                                    // Other values use ToString.
                                    if (!propertyInfo.PropertyType.IsEnum)
                                    {
                                        analysisElement.SetAttribute(propertyInfo.Name, propertyInfo.GetValue(analysis, null).ToString());
                                    }
                                    else
                                    {
                                        analysisElement.SetAttribute(propertyInfo.Name, ((Int32)propertyInfo.GetValue(analysis, null)).ToString());
                                    }
                                }
                            }
                        }
                        
                        cameraElement.AppendChild(analysisElement);
                    }
                    
                    rootChild.AppendChild(cameraElement);
                }

                xmlDoc.Save(m_ConfigFilePath);
            }
            catch (System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
        
        /// <summary>
        /// Rebuilds analyses from Intelligent.xml and appends them to CameraAnalysisList without
        /// clearing it first. It stops early when the file is missing, when no cameras are known or
        /// when the file has no Camera elements. Camera IDs that do not resolve are skipped. Any
        /// exception is logged, and entries added before it stay in the list.
        /// </summary>
        public static void ConvertXmlToList()
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument(); 
                // With no resolver, external resources such as DTDs referenced by the file are not
                // fetched while loading.
                xmlDoc.XmlResolver = null;
                if (!File.Exists(m_ConfigFilePath))
                {
                    return;
                }

                IDNameCollection<SubItem> cameraDic = ModuleManagerHelper.GetItems(typeof(CameraDevice));
                if (null == cameraDic || 0 >= cameraDic.Count)
                {
                    return;
                }

                xmlDoc.Load(m_ConfigFilePath);
                XmlNodeList cameraList = xmlDoc.GetElementsByTagName("Camera");
                if (null == cameraList || 0 >= cameraList.Count)
                {
                    return;
                }

                foreach (XmlNode cameraNode in cameraList)
                {
                    string cameraId = cameraNode.Attributes["ID"].Value;
                    CameraDevice camera = cameraDic[cameraId] as CameraDevice;
                    if (null == camera)
                    {
                        continue;
                    }
                    
                    foreach (XmlNode analysisNode in cameraNode.ChildNodes)
                    {
                        // The element name selects the registered template by type name, and a
                        // fresh instance is generated from it.
                        IAnalysis analysisTemplate = GeneralHelper.RegisteredAnalysis[analysisNode.Name];
                        IAnalysis analysis = analysisTemplate.GenerateNewInstance();
                        if (null == analysis)
                        {
                            // A null instance ends the whole load, not just this element.
                            return;
                        }

                        Type typeAnalysis = analysis.GetType();
                        PropertyInfo[] pis = typeAnalysis.GetProperties();

                        // Attributes are matched to LocalSaved properties by exact name. Unmatched
                        // attributes are ignored, and properties without a matching attribute keep
                        // the new instance's values.
                        foreach (XmlAttribute xa in analysisNode.Attributes)
                        {
                            foreach (PropertyInfo pi in pis)
                            {
                                object[] attrs = pi.GetCustomAttributes(typeof(LocalSavedAttribute), false);
                                foreach (Object attr in attrs)
                                {
                                    if ((attr is LocalSavedAttribute) && pi.Name == xa.Name)
                                    {
                                        if (!pi.PropertyType.IsEnum)
                                        {
                                            // ChangeType parses the text back, for example "True"
                                            // into a bool or "25" into an int. Text that does not
                                            // parse throws and aborts the rest of the load.
                                            pi.SetValue(analysis, Convert.ChangeType
                                                (xa.Value, pi.PropertyType), null);
                                        }
                                        else
                                        {
                                            pi.SetValue(analysis, Enum.ToObject
                                                (pi.PropertyType, Convert.ToInt32(xa.Value)), null);
                                        }
                                    }
                                }
                            }
                        }

                        // No native setup happens here; StartAnalysis does that for the entries in
                        // this list.
                        GeneralHelper.CameraAnalysisList.Add(new CameraAnalysis(camera, analysis));
                    }
                }
            }
            catch (System.Exception ex)
            {
                LoggingService.Error(ex);
            }
        }
	}
}
