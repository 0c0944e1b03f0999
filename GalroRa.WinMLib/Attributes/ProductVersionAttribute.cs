using System;

namespace GalroRa.WinMLib.Attributes
{
    /// <summary>
    /// Product (marketing) version of an application, e.g. [assembly: ProductVersion("1.2.0")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ProductVersionAttribute : Attribute
    {
        /// <summary>
        /// Free text, never parsed; without this attribute AssemblyInfo.ProductVersion falls back
        /// to the assembly version.
        /// </summary>
        public string Version { get; private set; }

        public ProductVersionAttribute(string version)
        {
            Version = version;
        }
    }
}
