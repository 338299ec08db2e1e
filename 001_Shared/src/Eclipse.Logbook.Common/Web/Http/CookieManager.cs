using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Linq;

namespace Eclipse.Logbook.Web
{
    /// <summary>
    /// Collects name/value pairs from Set-Cookie headers. A later value for the same name
    /// overwrites the earlier one.
    /// </summary>
    public class CookieManager
    {
        private Dictionary<string, string> cookieValues;

        public void GetCookies(HttpWebResponse response)
        {
            if (response.Headers.AllKeys.Contains("Set-Cookie"))
            {
                // Several Set-Cookie headers arrive here as one comma-joined string.
                AddRawCookie(response.Headers["Set-Cookie"]);
            }
        }

        private void AddRawCookie(string rawCookieData)
        {
            // These are declared outside the loop, so a fragment without '=' (such as the part
            // after the comma in an Expires date) rewrites the previous pair unchanged.
            string nameOfCookie = null;
            string valueOfCookie = null;
            string[] cookies = null;
            if (rawCookieData.IndexOf(",") > 0)
                cookies = rawCookieData.Split(',');   		            
            else
                cookies = new string[1] { rawCookieData };

            foreach (string cookie in cookies)
            {

                string currentCookie = cookie.Trim();
                // Attributes after the first ';' are dropped.
                if (currentCookie.IndexOf(';') > 0) 
                    currentCookie = currentCookie.Split(';')[0];

                int delimeter = currentCookie.IndexOf('=');
                // Requires a name of at least one character. "a=" stores an empty value.
                if (delimeter > 0)
                {
                    nameOfCookie = currentCookie.Substring(0, delimeter);
                    valueOfCookie = currentCookie.Substring(delimeter + 1);
                }
                if (nameOfCookie != null && valueOfCookie != null)
                    CookieValues[nameOfCookie] = valueOfCookie;
            }
        }

        public override string ToString()
        {
            StringBuilder bob = new StringBuilder();
            bob.Append("[");
            foreach (string key in CookieValues.Keys)
            {
                bob.Append("{");
                bob.Append(key);
                bob.Append(",");
                bob.Append(CookieValues[key]);
                bob.Append("}, ");
            }
            // Drops the trailing ", ". Two cookies give "[{a,1}, {b,2}]", and none give "[]".
            if (CookieValues.Keys.Count > 0)
                bob.Remove(bob.Length - 2, 2);

            bob.Append("]");
            return bob.ToString();
        }

        public Dictionary<string, string> CookieValues
        {
            get
            {
                // Created on first use, so this never returns null.
                return this.cookieValues ?? (this.cookieValues = new Dictionary<string, string>());
            }
        }


    }
}
