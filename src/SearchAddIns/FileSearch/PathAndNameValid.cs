/*
 * Makes a string usable as a file name by replacing, one by one, every character that
 * Path.GetInvalidFileNameChars lists with a hyphen.
 */
namespace SearchAddIns.FileSearch
{
    using System;
    using System.IO;

    public class PathAndNameValid
    {
        public static string ReplaceFileName(string str)
        {
            char[] invalidFileNameChars = Path.GetInvalidFileNameChars();
            int length = invalidFileNameChars.Length;
            int index = 0;
            while (index < length)
            {
                char ch = invalidFileNameChars[index];
                str = str.Replace(ch, '-');
                index++;
            }
            return str;
        }
    }
}
