/*
 * Gives the add-in entity loader list the AI device type: any code that walks IEntityLoader items,
 * such as the add-in loop in RegisterEntityTypeLoginLoader, reads EntityType and registers
 * Entity.AIDevice as an Office sub-item type.
 */
using System;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    /// <summary>
    /// AI设备
    /// </summary>
    public class AIDeviceEntity : IEntityLoader, ICommand
    {
        /// <summary>
        /// Returns a non-null type, so a registration loop that skips null EntityType values
        /// accepts this loader.
        /// </summary>
        public Type EntityType
        {
            get { return typeof(Entity.AIDevice); }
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
