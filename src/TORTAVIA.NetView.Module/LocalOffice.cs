/*
 * Office kept in the local database. Saving goes through LocalOfficeOperation, and the update
 * branch wraps its call in the user database connection. Deleting also removes the office and the
 * offices returned for it by ModuleItemHelper from the global office list, detaches it from its
 * parent and empties its items.
 */
using System.Collections.Generic;
using TORTAVIA.NetView.Module.Entity;
using ICSharpCode.Core;
using TORTAVIA.NetView.NLMProxy;
using TORTAVIA.NetView.LocalDBService;

namespace TORTAVIA.NetView.Module
{
    public class LocalOffice : Office
    {
        public LocalOffice()
        {
        }

        public LocalOffice(Office parent)
        {
            ParentOffice = parent;
        }

        protected internal override string InternalSave()
        {
            if (IsNew)
            {
                LocalOfficeOperation.Instance.CreateOffice(this);
            }
            else
            {
                LocalClientApplication.Instance.ConnectUserDBFile();
                LocalOfficeOperation.Instance.UpdateOffice(this);
                LocalClientApplication.Instance.CloseDBConnect();

            }
            return base.ID;
        }

        protected internal override void InternalDelete()
        {
            LocalOfficeOperation.Instance.DeleteOffice(this);

            // Takes the sub-offices out of ModuleManager's list; only this office's own row is
            // passed to DeleteOffice.
            foreach (Office o in ModuleItemHelper.GetItems<Office>(this))
            {
                ModuleManager.Instance.Offices.Remove(o);
            }

            ModuleManager.Instance.Offices.Remove(this);

            if (ParentOffice != null)
            {
                ParentOffice.Items.Remove(this);
                ParentOffice = null;
            }

            // Items is cleared last, after the office has already been taken out of its parent and
            // the global list.
            this.Items.Clear();

            LoggingService.Info(this.GetType().Name + ":" + this.Name + " InternalDelete.");
        }
    }
}
