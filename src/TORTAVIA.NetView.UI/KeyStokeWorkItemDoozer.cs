/*
 * Builds shortcut-key objects from add-in tree codons. BuildItem creates the class named by the
 * codon's "class" property as an AbstractKeyStoke, turns its "shortcut" property into a compact
 * key string through ParseShortcut, and copies the "description" and "id" properties onto the
 * object. Errors in either step are shown through MessageService instead of being thrown:
 * BuildItem then returns null, and ParseShortcut returns an empty string.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using ICSharpCode.Core;

namespace TORTAVIA.NetView.UI
{
    /// <summary>
    /// 接口：IDoozer
    /// 目的：根据配置信息，创建快捷键组件。
    /// </summary>
    public class KeyStokeWorkItemDoozer : IDoozer
    {
        #region 属性
        /// <summary>
        /// Returning false tells the add-in tree that this doozer does not evaluate codon
        /// conditions itself.
        /// </summary>
        public bool HandleConditions
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Splits a '|'-separated list and joins the ctrl flag, the shift flag and the key name
        /// into one string. For example, "Control|Shift|F5" gives "TrueTrueF5", and "Alt|F2" gives
        /// "FalseFalseF2" because Alt is dropped. If there is more than one non-modifier token, the
        /// last one wins. If there is none, the key part stays "None", so "Control" gives
        /// "TrueFalseNone". An empty input gives an empty string.
        /// </summary>
        private string ParseShortcut(string shortcutString)
        {
            bool ctrl = false;
            bool shift = false;
            string keyStr = Keys.None.ToString();
        
            if (shortcutString.Length > 0)
            {
                try
                {
                    foreach (string key in shortcutString.Split('|'))
                    {
                        switch (key)
                        {
                                // just ignore that, since no mapping is available
                            case "Alt":
                                break;
                            case "Control":
                                ctrl = true;
                                break;
                            case "Shift":
                                shift = true;
                                break;
                            default:
                                keyStr = key;
                                break;

                        }
                    }

                    return ctrl.ToString() + shift.ToString() + keyStr.ToString();
                }
                catch (Exception ex)
                {
                    MessageService.ShowError(ex);
                    return "";
                }
            }
            return "";
        }
        #endregion

        #region IDoozer 成员

        /// <summary>
        /// 根据配置信息，创建快捷键组件。
        /// </summary>
        /// <param name="caller"></param>
        /// <param name="codon"></param>
        /// <param name="subItems"></param>
        /// <returns></returns>
        public object BuildItem(object caller, Codon codon, ArrayList subItems)
        {
            try
            {
                // If the created object is not an AbstractKeyStoke, this cast throws; the catch
                // below reports it and returns null instead of an item.
                AbstractKeyStoke aks = (AbstractKeyStoke)codon.AddIn.CreateObject(codon.Properties["class"]);
                String keyCollection = ParseShortcut(codon.Properties["shortcut"]);
                // An empty parse result leaves the object's existing KeyCollection unchanged.
                if (keyCollection.Length > 0)
                {
                    aks.KeyCollection = keyCollection;
                }
                aks.KeysDescription = codon.Properties["description"];
                aks.KeyID = codon.Properties["id"];
                return aks;
            }
            catch (Exception ex)
            {
                MessageService.ShowError(ex);
                return null;
            }
        }
        #endregion
    }
}
