/*
 * Gives the add-in entity loader list the data collector device type: EntityType returns
 * Entity.DataCollectorDevice, which a loop over IEntityLoader items, such as the one in
 * RegisterEntityTypeLoginLoader, registers as an Office sub-item type.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// 数据采集设备
    /// </summary>
    public class DataCollectorDeviceEntity : IEntityLoader, ICommand
    {
        /// <summary>
        /// Non-null, so the registration loop that skips null types accepts it.
        /// </summary>
        public Type EntityType
        {
            get { return typeof(Entity.DataCollectorDevice); }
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
