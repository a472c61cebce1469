/*
 * Gives the add-in entity loader list the annunciator receiver type: EntityType returns
 * Entity.AnnunciatorReceiver, which a loop over IEntityLoader items, such as the one in
 * RegisterEntityTypeLoginLoader, registers as an Office sub-item type.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 声光报警器接收端
    /// </summary>
    public class AnnunciatorReceiverEntity : IEntityLoader, ICommand
    {
        /// <summary>
        /// Non-null, so the registration loop that skips null types accepts it.
        /// </summary>
        public Type EntityType
        {
            get { return typeof(Entity.AnnunciatorReceiver); }
        }

        public object Owner
        {
            get
            { throw new Exception("The method or operation is not implemented."); }
            set
            { throw new Exception("The method or operation is not implemented."); }
        }

        public void Run()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public event EventHandler OwnerChanged;
    }
}
