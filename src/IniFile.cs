/*
 * Stores and retrieves string values by section and key in an INI file whose path is fixed at
 * construction, through the Windows kernel32 profile-string functions.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace FoilPrint106
{
    public class IniFile
    {
        public string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern long WritePrivateProfileString(
            string Section, string Key, string Value, string FilePath);

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(
            string Section, string Key, string Default,
            StringBuilder RetVal, int Size, string FilePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }
        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // The buffer holds 254 characters plus the terminator, so longer values come back
            // truncated; a missing key yields the empty default.
            GetPrivateProfileString(Section, Key, "", temp, 255, path);
            return temp.ToString();
        }
    }
}
