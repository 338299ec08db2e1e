// Stand-in for SmartAssembly.Attributes (the SmartAssembly obfuscator's attribute library, not served on NuGet).
// The app only marks types with [DoNotObfuscateType]; without the obfuscator the attribute does nothing.
namespace SmartAssembly.Attributes
{
    public class DoNotObfuscateTypeAttribute : System.Attribute
    {
    }
}
