/*
 * Keeps lazily cached lists of PU type IDs and manufacturer IDs that count as local, read from
 * PropertyService as strings separated by '|'. Queries fill the caches on first use, and
 * SaveConfig stores new strings and empties the caches so the next query reloads them.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;

namespace TORTAVIA.NetView.Module
{
    public class LocalPUTypeHelper
    {
        const string LocalSupportedPUTypeString = "LocalSupportedPUTypeList";
        const string LocalSupportedManufactureString = "LocalSupportedManufactureList";

        static IList<string> m_LocalSupportedPUTypes = new List<string>();
        static IList<string> m_LocalSupportedManufactures = new List<string>();

        static void InitCollection()
        {
            // Split always yields at least one entry, so after one load both lists are non-empty
            // and later calls return here.
            if (m_LocalSupportedPUTypes.Count > 0 && m_LocalSupportedManufactures.Count > 0)
            {
                return;
            }

            // With no stored setting, the default splits into three entries, "8195", "8474" and
            // "8533". An empty stored string yields a single empty entry.
            string puTypes = PropertyService.Get<string>(LocalSupportedPUTypeString, "8195|8474|8533");
            string[] typeArray = puTypes.Split('|');
            foreach (string s in typeArray)
            {
                m_LocalSupportedPUTypes.Add(s);
            }

            string manufactures = PropertyService.Get<string>(LocalSupportedManufactureString, "3501");
            string[] manufactureArray = manufactures.Split('|');
            foreach (string s in manufactureArray)
            {
                m_LocalSupportedManufactures.Add(s);
            }
        }

        static void ResetCollection()
        {
            m_LocalSupportedManufactures.Clear();
            m_LocalSupportedPUTypes.Clear();
        }

        /// <summary>
        /// Clearing the caches makes the next IsPUTypeLocal or IsManufactureLocal call read the new
        /// values.
        /// </summary>
        public static void SaveConfig(string puString, string manufactureString)
        {
            PropertyService.Set<string>(LocalSupportedPUTypeString, puString);
            PropertyService.Set<string>(LocalSupportedManufactureString, manufactureString);
            ResetCollection();
        }

        public static bool IsPUTypeLocal(string typeID)
        {
            InitCollection();
            // Exact string match against the cached entries.
            return m_LocalSupportedPUTypes.Contains(typeID);
        }

        public static bool IsManufactureLocal(string manufactureID)
        {
            InitCollection();
            return m_LocalSupportedManufactures.Contains(manufactureID);
        }
    }
}
