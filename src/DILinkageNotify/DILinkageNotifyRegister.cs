/*
 * Hooks the DI linkage notify into the host: the static constructor registers the assembly's
 * string and image resources before the class is first used, so the lookups in
 * DILinkageNotifyString and DILinkageNotifyUIInfo can find their keys, and GetLinkageNotify hands
 * out a new DILinkageNotify bound to this register on each call.
 */
using TORTAVIA.NetView.Module;
using ICSharpCode.Core;
using System;

namespace DILinkageNotify
{
    [LoadPermission("CommonCustomer|EnterpriseAdmin")]
    public class DILinkageNotifyRegister : TORTAVIA.NetView.Module.ILinkageNotifyRegister,IIDName,ICommand
    {
        static DILinkageNotifyRegister()
        {
            ResourceService.RegisterStrings("DILinkageNotify.StringResources", typeof(DILinkageNotify).Assembly);
            ResourceService.RegisterImages("DILinkageNotify.BitmapResources", typeof(DILinkageNotify).Assembly);
        }

        #region ILinkageNotifyRegister Members

        public TORTAVIA.NetView.Module.ILinkageNotify GetLinkageNotify()
        {         
               return new DILinkageNotify(this);
        }

        #endregion

        #region IIDName Members

        public string ID
        {
            // ID is the fixed text "DILinkageNotify", while Name is looked up as localized text.
            get { return DILinkageNotifyString.DILinkageNotify; }
        }

        public string Name
        {
            get { return DILinkageNotifyString.DILinkageNotifyName; }
        }

        #endregion

        #region ICommand Members

        public object Owner
        {
            get { throw new Exception("The method or operation is not implemented."); }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;

        #endregion
    }
}
