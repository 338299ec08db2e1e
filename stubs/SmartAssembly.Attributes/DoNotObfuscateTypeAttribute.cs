// Stand-in for SmartAssembly.Attributes (the SmartAssembly obfuscator's attribute library, not served on NuGet).
// The app marks types with [DoNotObfuscate] and [DoNotObfuscateType]; without the obfuscator they do nothing.
namespace SmartAssembly.Attributes
{
    public class DoNotObfuscateTypeAttribute : System.Attribute
    {
    }

    public class DoNotObfuscateAttribute : System.Attribute
    {
    }
}
