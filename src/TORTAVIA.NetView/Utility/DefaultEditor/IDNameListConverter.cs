/*
 * Turns a property whose type is one of the registered reference types into a closed drop-down in
 * a PropertyGrid. The grid asks GetStandardValues for the choices, which GetList builds from the
 * property's declared type and the object being edited. ConvertTo shows each choice by its IIDName
 * name, and ConvertFrom maps the chosen text back to an object by searching the same list again.
 * All methods need a context with a PropertyDescriptor; without one there are no standard values,
 * and conversion falls back to the base TypeConverter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using TORTAVIA.NetView.Module;
using TORTAVIA.NetView.Module.Entity;
using TORTAVIA.NetView.Utility.Base;

namespace TORTAVIA.NetView.Utility.DefaultEditor
{
    /// <summary>
    /// 编辑窗口属性表中引用类型属性（设备类型、厂家、服务器）的下拉选择：可选值取自该类型的公共静态列表
    /// （如 EncoderDeviceTypes、Manufactures），没有时取已载入的该类型的对象（如 TVSServer），按名称显示和选择。
    /// </summary>
    public class IDNameListConverter : TypeConverter
    {
        private static IEnumerable GetList(ITypeDescriptorContext context, Type type)
        {
            // 编码器的设备类型取自它的厂家包含的类型：EncoderDevice.DeviceType 经厂家取回类型
            EncoderDevice encoder = context.Instance as EncoderDevice;
            // An encoder's type choices are narrowed to those its manufacturer includes, so a
            // different manufacturer gives different choices; this reads encoder.Manufacture, so
            // the encoder needs one.
            if (type == typeof(EncoderDevice.EncoderDeviceType) && encoder != null)
            {
                return encoder.Manufacture.EncoderIncludedTypes;
            }
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Static))
            {
                // The first public static, non-indexed property assignable to IEnumerable<type> is
                // used, for example a static list of Manufacture objects when type is Manufacture;
                // if there are several, reflection order decides.
                if (typeof(IEnumerable<>).MakeGenericType(type).IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                {
                    return p.GetValue(null, null) as IEnumerable;
                }
            }
            if (typeof(SubItem).IsAssignableFrom(type))
            {
                return ModuleManagerHelper.GetItems(type);
            }
            // A type with no list gives an empty set, so the drop-down is empty instead of
            // failing.
            return new object[0];
        }

        private static Type GetItemType(ITypeDescriptorContext context)
        {
            return context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : null;
        }

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return GetItemType(context) != null;
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            ArrayList values = new ArrayList();
            Type type = GetItemType(context);
            if (type != null)
            {
                foreach (object o in GetList(context, type))
                {
                    values.Add(o);
                }
            }
            return new StandardValuesCollection(values);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string name = value as string;
            Type type = GetItemType(context);
            if (name == null || type == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            foreach (object o in GetList(context, type))
            {
                IIDName item = o as IIDName;
                if (item != null && item.Name == name)
                {
                    return item;
                }
            }
            // A name not in the list converts to null rather than raising an error; if two items
            // share a name, the first in list order is returned.
            return null;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is IIDName)
            {
                return (value as IIDName).Name;
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
