/*
 * Defines event arguments that carry a validation message, and two attributes read through
 * reflection: one flags properties for edit rollback, the other names a class's default editor by
 * Type or by a type name.
 */
using System;

namespace TORTAVIA.NetView.Module.Entity
{
    public class ValidationEventArgs:EventArgs
    {
        /// <summary>
        /// Set only by the constructor, so the message cannot change after the event is raised.
        /// </summary>
        private string m_Description;

        public string Description
        {
            get { return m_Description; }
        }

        public ValidationEventArgs(string description)
        {
            m_Description = description;
        }
    }

    /// <summary>
    /// Marks a property that takes part in edit rollback.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public sealed class RollBackAttribute:Attribute
    {
        private bool m_RollBack = true;

        public bool RollBack
        {
            get { return m_RollBack; }
        }

        /// <summary>
        /// Passing false opts the property out; the parameterless form below matches passing true.
        /// </summary>
        public RollBackAttribute(bool rollback)
        {
            m_RollBack = rollback;
        }

        public RollBackAttribute()
        {
            m_RollBack = true;
        }
    }

    /// <summary>
    /// Not inherited, so a subclass gets no default editor from its base.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DefaultEditorAttribute : Attribute
    {
        private Type m_EditorType;
        public Type EditorType
        {
            get { return m_EditorType; }
        }

        /// <summary>
        /// With this form, AssemblyName and Constractor stay null.
        /// </summary>
        public DefaultEditorAttribute(Type t)
        {
            m_EditorType = t;
        }

        private string m_AssemblyName;
        public string AssemblyName
        {
            get { return m_AssemblyName; }
        }
        private string m_Constractor;
        public string Constractor
        {
            get { return m_Constractor; }
        }

        /// <summary>
        /// Resolves the editor type by name; load or lookup failures are swallowed, leaving
        /// EditorType null.
        /// </summary>
        public DefaultEditorAttribute(string assemblyName,string constractor)
        {
            m_AssemblyName = assemblyName;
            m_Constractor = constractor;
            try
            {
                System.Reflection.Assembly assemb = typeof(DefaultEditorAttribute).Assembly;
                // Searches only the assembly defining this attribute, by full type name; an
                // unknown name yields null.
                m_EditorType = assemb.GetType(Constractor);
            }
            catch
            {
            }

        }
    }
}
