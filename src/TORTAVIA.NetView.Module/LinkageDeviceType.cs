/*
 * Attribute that tags a class with one or more device types; each is stored as a Type and read
 * back through DeviceType.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class LinkageDeviceType : System.Attribute
    {
        private Type m_DeviceType;

        public LinkageDeviceType(Type DeviceType) 
        {
            m_DeviceType = DeviceType;    
        }

        public Type DeviceType 
        { 
            get
            {
                return m_DeviceType;
            }
        }
    }
}
