/*
 * Keeps the map picture path for one office and the map position of each of its items. It moves
 * this data between three places: an XML file for the office under the user's data directory
 * (LocalLoad and LocalSave), the office entities themselves (ServerLoad and ServerSave), and a
 * Properties memento. ItemLocation is the shared state: the load methods clear and refill it, and
 * the save methods read it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Collection;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility;
using System.Collections.Generic;

namespace FenveRix
{
	/// <summary>
	/// 局站地图数据支持类。
	/// </summary>
	public class OfficeMap : IMementoCapable
	{
		private Office m_Office;
		string path;
		public Office Office
		{
			get
			{
				return m_Office;
			}
		}

		string m_MapPath = string.Empty;
		public string MapPath
		{
			get
			{
				return m_MapPath;
			}
			set
			{
				m_MapPath = value;
			}
		}

		Dictionary<SubItem, Point> m_ItemLocation=new Dictionary<SubItem, Point>();

		public OfficeMap(Office office)
		{
			m_Office = office;
			// The file is fixed when the object is built: it is named after the office ID with an
			// .xml extension, in a FlatMaps folder, so every OfficeMap for the same office uses
			// the same file.
			path = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "FlatMaps", m_Office.ID + ".xml");
		}
		
		public Dictionary<SubItem, Point> ItemLocation
		{
			get
			{
				return m_ItemLocation;
			}
		}
		/// <summary>
		/// 本地加载
		/// </summary>
		public void LocalLoad()
		{
            
			// Cleared first because SetMemento fills the dictionary with Add, which throws on a
			// key that is already present; if the file is missing, the map ends up with no
			// positions.
			m_ItemLocation.Clear();
			if (System.IO.File.Exists(path)) {
				Properties property = Properties.Load(path);
				if (property!=null) {
                    this.SetMemento(property);
				}
			}
            
		}
		public void LocalSave()
		{
			Properties p=CreateMemento();
			string s = FileUtility.Combine(ModuleManager.Instance.Context.User.PropertyService.DataDirectory, "FlatMaps");
			// The FlatMaps folder may not exist before the first save, and Save cannot write into
			// a missing folder.
			if (!System.IO.Directory.Exists(s)) {
				System.IO.Directory.CreateDirectory(s);
			}
			p.Save(path);
		}
		/// <summary>
		/// 服务器端加载
		/// </summary>
		public void ServerLoad()
		{
            
			// Only items with both X and Y greater than zero count as placed; for example (12, 40)
			// is kept, while (0, 40) and (0, 0) are skipped.
			m_ItemLocation.Clear();
			SubItemCollection<SubItem> items = m_Office.Items;
			m_MapPath = m_Office.MapPath;
			foreach (SubItem d in items) {
				if (d!=null) {
					Point p = d.Location;
					if (p.X > 0) {
						if (d.Location.Y>0) {
							m_ItemLocation.Add(d, d.Location);
						}
					}
					
				}
			}
            
		}
		/// <summary>
		/// 服务器端保存
		/// </summary>
		public void ServerSave()
		{
            ServerSave(m_Office, m_Office.Location);
			foreach (SubItem item in m_Office.Items) {
				// An item that has a stored position is saved only when its entity location
				// differs, so an unchanged item causes no Save call.
				if (m_ItemLocation.ContainsKey(item) && item.Location!=this.ItemLocation[item]) {
					ServerSave(item, this.ItemLocation[item]);
					continue;
				}
				// An item with no stored position is reset to (0, 0) if it still has another
				// location, which matches ServerLoad treating zero coordinates as not placed.
				if (!m_ItemLocation.ContainsKey(item) && item.Location != new Point(0, 0)) {
					ServerSave(item, new Point(0, 0));
				}
			}
		}
		private void ServerSave(SubItem si,Point p)
		{
            #region
            // Refresh runs before Location is assigned, so nothing it does can undo the new
            // position that is then saved.
            if (si is Device)
            {
                (si as Device).Refresh();
            }
            if (si is Office)
            {
                string path = System.Windows.Forms.Application.StartupPath;
                string mappath = this.MapPath;
                // Paths containing the startup folder are shortened by that folder's length; with
                // a startup folder of C:\App and a map at C:\App\Maps\a.jpg, the stored value
                // becomes \Maps\a.jpg.
                if (mappath.Contains(path))
                {
                    mappath = mappath.Remove(0, path.Length);
                }
                (si as Office).MapPath = mappath;
            }
            #endregion
            si.Location = p;
			si.Save();
		}
		
		public Properties CreateMemento()
		{
			Properties p = new Properties();
            string path = System.Windows.Forms.Application.StartupPath;
            string mappath = m_MapPath;
            if (mappath.Contains(path))
            {
                mappath = mappath.Remove(0, path.Length);
            }
            p.Set("MapPath", mappath);
			foreach (KeyValuePair<SubItem, Point> KVP in m_ItemLocation) {
				// Each key is "ID" followed by the item ID with every '@' turned into '_', so item
				// a@b is stored under IDa_b; SetMemento reverses this.
				p.Set("ID"+RemoveChar(KVP.Key.ID,'@','_'), KVP.Value);
			}
			return p;
		}
		
		public void SetMemento(Properties memento)
		{
			this.m_MapPath = memento.Get("MapPath", "");
			SubItemCollection<SubItem> items = m_Office.Items;
			// Starts at index 1, so the first element is never read as an item key; each remaining
			// key loses its two-character prefix and has '_' turned back into '@' before the
			// lookup.
			for (int i = 1; i < memento.Elements.Length; i++) {
				string s = memento.Elements[i].Substring(2);
				s = RemoveChar(s, '_','@');
				SubItem item = items[s];
				if (item != null) {
					// The position is read under the re-encoded key, falling back to (0, 0), and
					// written both to the entity and to ItemLocation; keys for items the office no
					// longer has are skipped.
					item.Location = memento.Get("ID"+RemoveChar(item.ID,'@','_'), new Point(0, 0));
					m_ItemLocation.Add(item, item.Location);
				}
			}
		}

		/// <summary>
		/// Returns a copy of source with every removechar replaced by addchar; with '@' and '_' as
		/// the two characters, a@b@c becomes a_b_c.
		/// </summary>
		private string RemoveChar(string source, char removechar,char addchar)
		{
			char[] array = source.ToCharArray();
			for (int i = 0; i < array.Length; i++) {
				if (array[i] == removechar) {
					array[i] = addchar;
				}
			}
			return new System.Text.StringBuilder().Append(array).ToString();
		}


	}
}
