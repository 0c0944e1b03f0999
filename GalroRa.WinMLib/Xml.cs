using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace GalroRa.WinMLib
{
    /// <summary>
    /// Reading typed values of child elements of an XElement (with a default when the element
    /// is missing or unreadable), and writing a list as an element with one "Item" per value.
    /// Callable as extension methods or statically.
    /// </summary>
    public static class Xml
    {
        public static readonly string ListItemName = "Item";

        /// <summary>
        /// Trims the text and converts with InvariantCulture, so "1.5" reads the same on every
        /// machine. An unconvertible value throws, and callers fall back.
        /// </summary>
        private static T ConvertValue<T>(string text)
        {
            var converter = TypeDescriptor.GetConverter(typeof(T));
            return (T)converter.ConvertFromString(null, CultureInfo.InvariantCulture, text.Trim());
        }

        /// <summary>
        /// Returns defaultValue for a null parent, a missing element, or text that does not
        /// convert, e.g. "abc" for int.
        /// </summary>
        public static T GetNumberValue<T>(this XElement parent, string name, T defaultValue)
        {
            XElement element = parent?.Element(name);
            if (element == null)
                return defaultValue;
            try
            {
                return ConvertValue<T>(element.Value);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public static string GetStringValue(this XElement parent, string name, string defaultValue)
        {
            XElement element = parent?.Element(name);
            // The text is returned untrimmed. An element that is present but empty gives its empty
            // text, not the default.
            return element == null ? defaultValue : element.Value;
        }

        public static T GetEnumValue<T>(this XElement parent, string name, T defaultValue) where T : struct
        {
            XElement element = parent?.Element(name);
            T value;
            // Matching is trimmed and case-insensitive. Enum.TryParse also accepts numeric text,
            // even a number that no member defines.
            if (element != null && Enum.TryParse<T>(element.Value.Trim(), true, out value))
                return value;
            return defaultValue;
        }

        /// <summary>
        /// The values of the "Item" children of the element name; an empty list when it is missing.
        /// </summary>
        public static List<T> GetListValue<T>(this XElement parent, string name)
        {
            var list = new List<T>();
            XElement element = parent?.Element(name);
            if (element == null)
                return list;
            // Items that fail to convert are dropped without notice, so the list can be shorter
            // than the number of Item elements.
            foreach (XElement item in element.Elements(ListItemName))
            {
                try
                {
                    list.Add(ConvertValue<T>(item.Value));
                }
                catch (Exception)
                {
                }
            }
            return list;
        }

        public static XElement ListToXml<T>(List<T> list, string name)
        {
            var element = new XElement(name);
            if (list != null)
            {
                foreach (T value in list)
                {
                    // InvariantCulture matches ConvertValue, so a written list reads back the
                    // same. A null list gives an empty element.
                    element.Add(new XElement(ListItemName, Convert.ToString(value, CultureInfo.InvariantCulture)));
                }
            }
            return element;
        }
    }
}
