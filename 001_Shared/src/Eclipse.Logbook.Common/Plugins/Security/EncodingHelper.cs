/*
 * Turns a string into its ASCII bytes; characters outside ASCII become '?'.
 */
using System.Text;

namespace Eclipse.Plugin.Security
{
    public static class EncodingHelper
    {
        public static byte[] StringToAscii(string s)
        {
            return Encoding.ASCII.GetBytes(s);
        }
    }
}
