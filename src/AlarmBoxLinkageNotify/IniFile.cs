/*
 * Reads and writes single keys of one INI file through the Windows profile-string functions, with
 * the file path fixed at construction.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace AlarmBoxLinkageNotify
{
    public class IniFile
    {
        public string path;

        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        
        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key, string def,
            StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        /// <param name="INIPath"></param>
        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The result of WritePrivateProfileString is discarded.
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // The buffer holds 255 characters, so longer values come back truncated. A missing key
            // or file returns the empty default, which InitAlarmBoxParams treats as unset.
            StringBuilder temp = new StringBuilder(255);
            int i = GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            return temp.ToString();
        }
    }
}
