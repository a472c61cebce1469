/*
 * Marker attribute for properties; it carries no data.
 */
using System;

namespace TORTAVIA.NetView.Module
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class LocalSaved : System.Attribute
    {

    }
}
