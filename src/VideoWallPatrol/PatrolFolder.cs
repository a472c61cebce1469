/*
 * Persists a patrol folder, a node that holds child patrol items and disposes them with itself, as
 * one row of the PatrolFolder table. InternalSave inserts or updates the row and InternalDelete
 * removes it. Each opens the user database, runs one non-query command, closes the connection,
 * then calls the base implementation.
 */
using System;
using System.Collections.Generic;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.LocalDBService;

namespace VideoWallPatrol
{
	public class PatrolFolder : PatrolBaseItem
	{
		private List<PatrolBaseItem> childItems = new List<PatrolBaseItem>();
		public List<PatrolBaseItem> ChildItems
		{
			get
			{
				return this.childItems;
			}
			set
			{
				this.childItems = value;
			}
		}

		public override void Dispose()
		{
			foreach (PatrolBaseItem item in childItems)
			{
				item.Dispose();
			}
			base.Dispose();
		}

		private static string Quote(string value)
		{
			// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g.
			// O'Neil becomes O''Neil; null stays null.
			return value == null ? null : value.Replace("'", "''");
		}

		protected internal override string InternalSave()
		{
			string strSql = "";
			if (this.IsNew)
			{
				// A new ID is the current local time as an 18-digit string, and it is assigned to
				// the object only after the insert text is built.
				string guid = DateTime.Now.ToString("yyyyMMddHHmmssffff");
				strSql = "insert into PatrolFolder(ID,FolderName,ParentID,ParentType,WallID) values('" +
					guid + "','" + Quote(Name) + "','" + Quote(Parent.ID) + "'," + ParentType.ToString() +
					",'" + Quote(ScreenWall.ID) + "')";
				this.ID = guid;
			}
			else
			{
				strSql = "update PatrolFolder set FolderName='" + Quote(Name) + "',ParentID='" + Quote(Parent.ID) + "',ParentType=" + ParentType.ToString() +
					",WallID='" + Quote(ScreenWall.ID) + "' where ID='" + Quote(this.ID) + "'";
			}
			LocalClientApplication.Instance.ConnectUserDBFile();
			LocalDBApplocation.Instance.ExeCommandNoQuery(strSql);
			LocalClientApplication.Instance.CloseDBConnect();
			base.InternalSave();
			return ID;
		}

		protected internal override void InternalDelete()
		{
			string strSql = "delete * from PatrolFolder where ID='" + Quote(this.ID) + "'";
			LocalClientApplication.Instance.ConnectUserDBFile();
			LocalDBApplocation.Instance.ExeCommandNoQuery(strSql);
			LocalClientApplication.Instance.CloseDBConnect();
			base.InternalDelete();
		}
	}
}
