using System;

namespace GalroRa.WinMLib.Attributes
{
    /// <summary>
    /// Release date of an application, e.g. [assembly: ProductReleaseDate("April 24, 2014")].
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ProductReleaseDateAttribute : Attribute
    {
        /// <summary>
        /// Kept as free text; AssemblyInfo.ProductReleaseDate returns it unparsed, or an empty
        /// string when absent.
        /// </summary>
        public string DateAsText { get; private set; }

        public ProductReleaseDateAttribute(string dateAsText)
        {
            DateAsText = dateAsText;
        }
    }
}
