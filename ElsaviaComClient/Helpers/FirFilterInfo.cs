/*
 * Holds a named list of FIR filter coefficients and converts it to and from an XML element.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace GalroRa.ElsaviaComClient.Helpers
{
    /// <summary>
    /// A named set of FIR filter coefficients, stored in Config.xml
    /// </summary>
    public class FirFilterInfo
    {
        public string Name { get; set; }
        public double[] Coefficients { get; set; } = new double[0];

        public void LoadFromXml(XElement xml)
        {
            Name = (string)xml.Element("Name") ?? "";
            var xCoefficients = xml.Element("Coefficients");
            // A missing Coefficients element gives an empty array; each Value is read with the
            // invariant culture.
            Coefficients = xCoefficients == null ? new double[0] :
                xCoefficients.Elements("Value").Select(o => double.Parse(o.Value, CultureInfo.InvariantCulture)).ToArray();
        }

        public XElement SaveToXml()
        {
            // The "R" format lets each value reload as the same double.
            return new XElement("FIRFilterInfo",
                new XElement("Name", Name),
                new XElement("Coefficients", Coefficients.Select(o => new XElement("Value", o.ToString("R", CultureInfo.InvariantCulture)))));
        }
    }
}
