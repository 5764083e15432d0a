/*
 * Extension methods read a named attribute from an XElement, returning null when it is absent and
 * otherwise converting its text to int, float, DateTime or string.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

namespace Zalvito
{
    public static class XmlExtensions
    {
        public static int? GetAttributeIntValue(this XElement target, string xAttributeName)
        {
            // A null target throws NullReferenceException here, since extension methods still run
            // when called on null.
            XAttribute xAttribute = target.Attribute(xAttributeName);
            int? result;
            if (xAttribute == null)
            {
                result = null;
            }
            else
            {
                // Parsed with the current culture; empty or non-numeric text throws
                // FormatException, and text beyond Int32 range, such as "3000000000", throws
                // OverflowException.
                result = Convert.ToInt32(xAttribute.Value);
            }
            return result;
        }

        public static float? GetAttributeFloatValue(this XElement target, string xAttributeName)
        {
            XAttribute xAttribute = target.Attribute(xAttributeName);
            float? result;
            if (xAttribute == null)
            {
                result = null;
            }
            else
            {
                // Parsed with the invariant culture, the form XML writes numbers in.
                result = Convert.ToSingle(xAttribute.Value, CultureInfo.InvariantCulture);
            }
            return result;
        }

        public static DateTime? GetAttributeDateTimeValue(this XElement target, string xAttributeName)
        {
            XAttribute xAttribute = target.Attribute(xAttributeName);
            DateTime? result;
            if (xAttribute == null)
            {
                result = null;
            }
            else
            {
                // Unlike the float reader, this uses the current culture, so the same text may
                // read as a different date on differently configured machines.
                result = Convert.ToDateTime(xAttribute.Value);
            }
            return result;
        }

        public static string GetAttributeValue(this XElement target, string xAttributeName)
        {
            XAttribute xAttribute = target.Attribute(xAttributeName);
            string result;
            if (xAttribute == null)
            {
                result = null;
            }
            else
            {
                // An empty attribute yields an empty string, distinct from the null of a missing
                // one.
                result = xAttribute.Value;
            }
            return result;
        }
    }
}
