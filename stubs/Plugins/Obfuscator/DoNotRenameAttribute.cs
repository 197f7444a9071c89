// Stands in for OPS.Obfuscator's DoNotRename attribute: a marker that does nothing here.
namespace OPS.Obfuscator.Attribute
{
    [System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    public class DoNotRenameAttribute : System.Attribute
    {
    }
}
