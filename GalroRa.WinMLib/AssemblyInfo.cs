using System;
using System.IO;
using System.Reflection;
using GalroRa.WinMLib.Attributes;

namespace GalroRa.WinMLib
{
    /// <summary>
    /// Reads the product and assembly attributes of an application's assembly.
    /// </summary>
    public class AssemblyInfo
    {
        private readonly Assembly _Assembly;

        public AssemblyInfo(Assembly a)
        {
            _Assembly = a;
        }

        private T GetAttribute<T>() where T : Attribute
        {
            object[] attributes = _Assembly.GetCustomAttributes(typeof(T), false);
            return attributes.Length == 0 ? null : (T)attributes[0];
        }

        /// <summary>ProductVersionAttribute, else the assembly version.</summary>
        public string ProductVersion
        {
            get
            {
                var a = GetAttribute<ProductVersionAttribute>();
                return a != null ? a.Version : _Assembly.GetName().Version.ToString();
            }
        }

        public string ProductName
        {
            get
            {
                var a = GetAttribute<AssemblyProductAttribute>();
                return a != null ? a.Product : "";
            }
        }

        public string ProductReleaseDate
        {
            get
            {
                var a = GetAttribute<ProductReleaseDateAttribute>();
                return a != null ? a.DateAsText : "";
            }
        }

        /// <summary>AssemblyTitleAttribute, else the file name of the assembly.</summary>
        public string Title
        {
            get
            {
                var a = GetAttribute<AssemblyTitleAttribute>();
                if (a != null && a.Title != "")
                    return a.Title;
                return Path.GetFileNameWithoutExtension(_Assembly.CodeBase);
            }
        }

        public string Description
        {
            get
            {
                var a = GetAttribute<AssemblyDescriptionAttribute>();
                return a != null ? a.Description : "";
            }
        }

        public string Copyright
        {
            get
            {
                var a = GetAttribute<AssemblyCopyrightAttribute>();
                return a != null ? a.Copyright : "";
            }
        }

        public string CompanyName
        {
            get
            {
                var a = GetAttribute<AssemblyCompanyAttribute>();
                return a != null ? a.Company : "";
            }
        }
    }
}
