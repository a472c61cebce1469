/*
 * Stores four text values for one camera device, a context and three picture paths, and persists
 * them as an XML file named after the device ID in a "CameraInfoMaps" folder under the user data
 * directory. The constructor fixes that file path, Load reads the file back through SetMemento,
 * and Save writes the output of CreateMemento, so both directions use the same four keys.
 */
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;

namespace FenveRix
{
	internal class CameraInfoMap : IMementoCapable
	{		
		public string Context{
			get{return context;}
			set{context = value;}
		}		
		
		public string Picture1Path{
			get{return picture1Path;}
			set{picture1Path = value;}
		}
		
		public string Picture2Path{
			get{return picture2Path;}
			set{picture2Path = value;}
		}
		
		public string Picture3Path{
			get{return picture3Path;}
			set{picture3Path = value;}
		}
		
		private string context = string.Empty;
		private string picture1Path = string.Empty;		
		private string picture2Path = string.Empty;		
		private string picture3Path = string.Empty;		
		private string path = string.Empty;									
		
		/// <summary>
		/// The file name comes only from cd.ID, so devices with equal IDs share one file.
		/// </summary>
		public CameraInfoMap(CameraDevice cd)
		{
			this.path = FileUtility.Combine(
				ModuleManager.Instance.Context.User.PropertyService.DataDirectory,
				"CameraInfoMaps",
				cd.ID + ".xml");
		}
		
		public void Load()        
		{			
			// With no file yet, all four values keep their empty-string defaults.
			if (System.IO.File.Exists(this.path))            
			{                
				Properties properties = Properties.Load(this.path);                
				if (properties != null)                
				{                    
					this.SetMemento(properties);     
				}            
			} 
		}
		 
		public void Save()        
		{            
			Properties memento = this.CreateMemento();	            
			string dir = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "CameraInfoMaps");            
			// Creates the folder first so the save has a directory to write into.
			if (!System.IO.Directory.Exists(dir))                
				System.IO.Directory.CreateDirectory(dir);            
			memento.Save(this.path); 
		}
		
		public Properties CreateMemento()        
		{
			Properties properties1 = new Properties();
			properties1.Set<string>("Context", this.context);	
			properties1.Set<string>("Picture1Path", this.picture1Path);
			properties1.Set<string>("Picture2Path", this.picture2Path);
			properties1.Set<string>("Picture3Path", this.picture3Path);
			return properties1;        
		}          
		
		public void SetMemento(Properties memento)        
		{             
			// A missing key yields an empty string, so files that lack some of the keys still
			// load.
			this.context = memento.Get<string>("Context", "");
			this.picture1Path = memento.Get<string>("Picture1Path", ""); 
			this.picture2Path = memento.Get<string>("Picture2Path", "");  
			this.picture3Path = memento.Get<string>("Picture3Path", ""); 
		}
	}	
}
