/*
 * Opens the default editor for an item. The item type's DefaultUIInfoAttribute names a UIInfo
 * type, which is instantiated to get an IEditor. The item is refreshed, given a unique default
 * name if new, and put into BeginEdit. The editor's result then decides between EndEdit and a
 * refresh followed by CancelEdit, and UnInit runs once ShowEditor has returned.
 */
using System;
using TORTAVIA.NetView.Utility.DefaultEditor;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Utility.Base;
using System.Windows.Forms;
using TORTAVIA.NetView.Proxy;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Utility
{
	public static class DefaultItemEditor
	{
		public static DialogResult Show(BaseItem bi)
		{
			if (bi == null)
			{
				return DialogResult.Cancel;
			}

			DialogResult dr = DialogResult.Cancel;
			
			Attribute typeAtt = Attribute.GetCustomAttribute(bi.GetType(),
				typeof(DefaultUIInfoAttribute));
			
			DefaultUIInfoAttribute ddeditor = typeAtt as DefaultUIInfoAttribute;
			// Types without the attribute, or with a null UIInfoType, skip the editor and return
			// Cancel.
			if (ddeditor != null && ddeditor.UIInfoType != null)
			{
				Type t = ddeditor.UIInfoType;
				Base.DefaultUIInfo.UIInfo ui
					= Activator.CreateInstance(t) as Base.DefaultUIInfo.UIInfo;
				
				IEditor editor = ui.DefaultEditor;
				
				if (editor == null)
				{
					// None tells callers that no editor is configured, which is different from a
					// user cancel.
					return DialogResult.None;
				}
				
				try
				{
					if (bi is ICanRefresh)
					{
						((ICanRefresh)bi).Refresh(true);
					}
				}
                catch (ProtocalException pe)
                {
                    MessageService.ShowWarning(pe.Message);
					LoggingService.Error(bi.Name + " Refresh failed, error: " + pe);
                    if (bi is Device)
                    {
                        if (!(bi as Device).IsRefreshed)
                            return DialogResult.Cancel;
                    }
                }
				catch (Exception ex)
				{
                    LoggingService.Error(bi.Name + " Refresh failed, error: " + ex);
				}
				// Example: TypeName "Router" with siblings "router1" and "Router2" gives
				// "Router3".
				if (bi.IsNew)
				{
					bi.Name = ui.TypeName;

                    SubItem si = bi as SubItem;
                    if (si != null)
                    {
                        if (si.ParentOffice != null)
                        {
                            bi.Name = GetName(si.ParentOffice, bi.Name);
                        }
                    }
				}
				
				// Clears bindings on every nested child control, so Init starts without old
				// bindings.
				if (editor is Control)
				{
					ClearDataBindings(editor as Control);
				}

				bi.BeginEdit();

				try
				{
					editor.Init(bi);
					
					dr = editor.ShowEditor();                  
					try
					{
						if (dr != DialogResult.OK)
						{
                            try
                            {
                                if (bi is ICanRefresh)
                                {
                                    ((ICanRefresh)bi).Refresh(true);
                                }
                            }
                            catch
                            {
                                // A failed refresh is only logged, so CancelEdit still runs.
                                LoggingService.Error(bi.Name + "强制刷新出错.");
                            }
							bi.CancelEdit();
						}
						else
						{
							bi.EndEdit();
						}
					}
					finally
					{
						editor.UnInit();
					}
				}
				catch (Exception ex)
				{
					MessageService.ShowError(ex);
				}
			}
			
			return dr;
		}

        /// <summary>
        /// Counts up from 1 and returns the first numbered name that no sibling in the office uses.
        /// </summary>
        private static string GetName(Office o, string prefix)
        {
            int idx = 1;
            while (true)
            {
                if (!HasName(o, prefix + idx.ToString()))
                    break;

                idx++;
            }

            return prefix + idx.ToString();
        }

        private static bool HasName(Office o, string name)
        {
            foreach (SubItem si in o.Items)
            {
                // The comparison ignores case.
                if (si.Name.ToLower() == name.ToLower())
                    return true;
            }

            return false;
        }
		
		private static void ClearDataBindings(Control control)
		{
			foreach (Control ctrl in control.Controls)
			{
				ctrl.DataBindings.Clear();
				ClearDataBindings(ctrl);
			}
		}
	}
}
