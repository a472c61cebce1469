/*
 * Keeps a lazily filled list of the sound-stop options registered under the add-in tree path
 * /AlarmBoxSoundStopSetting and finds an option by its ID string. Two built-in options are held
 * separately.
 */
using System;
using System.Collections.Generic;
using ICSharpCode.Core;
using TORTAVIA.NetView.Module;

namespace AlarmBoxLinkageNotify
{
    class SoundStopConfig
    {
        static IList<IIDName> m_AllConfigs = new List<IIDName>();

        internal static IList<IIDName> AllConfigs
        {
            get
            {
                // The list is built only while it is empty, so if the add-in path yields nothing,
                // every access queries the tree again.
                if (m_AllConfigs.Count <= 0)
                {
                    foreach (IIDName iin in AddInTree.BuildItems<IIDName>("/AlarmBoxSoundStopSetting", null, false))
                    {
                        // Contains uses the item's equality, so an item the tree returns twice is
                        // added only once.
                        if (!m_AllConfigs.Contains(iin))
                        {
                            m_AllConfigs.Add(iin);
                        }
                    }
                }
                return m_AllConfigs;
            }
        }

        /// <summary>
        /// These two instances are not added to AllConfigs, so GetInstanceByID finds them only if
        /// the tree also supplies a matching ID.
        /// </summary>
        internal static IIDName StopAfterConfirmed = new StopAfterAffirmed();
        internal static IIDName StopAfterCleaned = new StopAfterCleaned();

        internal static IIDName GetInstanceByID(string id)
        {
            foreach (IIDName iin in AllConfigs)
            {
                // Returns the first match in tree order, or null when no option has this ID.
                if (iin.ID == id)
                {
                    return iin;
                }
            }
            return null;
        }
    }
}
