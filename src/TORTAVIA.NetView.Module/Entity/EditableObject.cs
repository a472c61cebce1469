/*
 * Gives any subclass undo support through reflection. BeginEdit copies every public readable and
 * writable property into a spare instance of the same runtime type, and CancelEdit copies those
 * values back. Properties whose declared type derives from EditableObject are not copied but
 * recursed into, so nested objects snapshot and restore themselves. EndEdit only drops this
 * object's snapshot and does not end the nested objects' edits.
 */
using System;
using System.Reflection;
using System.ComponentModel;

namespace TORTAVIA.NetView.Module.Entity
{
    public class EditableObject:IEditableObject
    {
        private EditableObject m_EditableObject;
        public void BeginEdit()
        {
            Type type = this.GetType();
            if (m_EditableObject == null)
            {
                // Needs a public parameterless constructor, and a failure here propagates because
                // this call is outside the try. An existing snapshot is reused across repeated
                // BeginEdit calls.
                m_EditableObject = Activator.CreateInstance(type) as EditableObject;
            }
            PropertyInfo[] propInfos = type.GetProperties();
            Type propType = null;

            EditableObject lower = null;
            foreach (PropertyInfo propInfo in propInfos)
            {
                // Any failure, such as a null nested object or an indexer property, skips only
                // that property.
                try
                {
                    propType = propInfo.PropertyType;
                    // A property declared exactly as EditableObject is not a subclass, so it is
                    // copied by reference instead.
                    if (propType.IsSubclassOf(typeof(EditableObject)))
                    {
                        lower = propInfo.GetValue(this, null) as EditableObject;
                        lower.BeginEdit();
                    }
                    else if(propInfo.CanRead && propInfo.CanWrite)
                    {
                        propInfo.SetValue(m_EditableObject, propInfo.GetValue(this, null), null);
                    }
                }
                catch
                {

                }
            }

        }

        public void CancelEdit()
        {
            if (m_EditableObject == null)
            {
                throw new Exception("调用CancelEdit前必须先要调用BeginEdit");
            }

            Type type = this.GetType();

            PropertyInfo[] propInfos = type.GetProperties();
            Type propType = null;

            EditableObject lower = null;
            foreach (PropertyInfo propInfo in propInfos)
            {
                try
                {
                    propType = propInfo.PropertyType;
                    if (propType.IsSubclassOf(typeof(EditableObject)))
                    {
                        lower = propInfo.GetValue(this, null) as EditableObject;
                        lower.CancelEdit();
                    }
                    else if (propInfo.CanRead && propInfo.CanWrite)
                    {
                        propInfo.SetValue(this, propInfo.GetValue(m_EditableObject, null), null);
                    }
                }
                catch
                {

                }
            }

            m_EditableObject = null;
        }

        public void EndEdit()
        {
            m_EditableObject = null;
        }
    }
}
