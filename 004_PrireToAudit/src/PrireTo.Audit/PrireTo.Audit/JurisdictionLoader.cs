/*
 * Reads the embedded resource PrireTo.Audit.Jurisdictions.xml from the executing assembly and
 * returns all of its text, or an empty string when no assembly is returned.
 */
using System.IO;
using System.Reflection;
using System.Resources;

namespace PrireTo.Audit
{
    // This is here to work around the mono pre-compilation bug.
    public class TJurisdictionLoader
    {
        public static string Load()
        {
            Assembly asm = Assembly.GetExecutingAssembly();

            if (asm == null)
            {
                return "";
            }

            using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("PrireTo.Audit.Jurisdictions.xml")))
            {
                return sr.ReadToEnd();
            }
        }
    }
}
