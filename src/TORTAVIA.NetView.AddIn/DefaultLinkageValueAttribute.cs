/*
 * Marker attribute with no data; it can be put several times on one property and is inherited.
 */
using System;

namespace TORTAVIA.NetView.AddIn
{
	/// <summary>
	/// 标记联动默认值的属性
	/// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class DefaultLinkageValueAttribute : System.Attribute
    {
        public DefaultLinkageValueAttribute()
        { 
        }
    }
}
