/*
 * Attributes of one XML element, keyed by name, together with the source file and line used in
 * error messages. Each RetrieveValue overload builds on the string lookup. The numeric versions
 * parse that string. The versions with a default treat an empty string as a missing attribute. The
 * range versions check the parsed value afterwards. Every failure throws a plain Exception that
 * names the key, the value where there is one, the line and the file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace QuateLix.XmlTools
{
    public class XmlAttributes : Dictionary<string, XmlAttribute>
    {
        /// <summary>
        /// Stays at -1 and an empty path when the parameterless constructor is used, and those
        /// values then appear in error messages.
        /// </summary>
        private int _lineNumber;
        private string _pathName;

        public XmlAttributes()
        {
            _lineNumber = -1;
            _pathName = "";
        }

        public XmlAttributes(string pathName, int lineNumber)
        {
            _pathName = pathName;
            _lineNumber = lineNumber;
        }

        /// <summary>
        /// Required attribute: a missing key throws, and its message includes the line and file.
        /// </summary>
        public void RetrieveValue(string key, out string value)
        {
            XmlAttribute xmlAttribute;
            if (TryGetValue(key, out xmlAttribute))
            {
                value = xmlAttribute.Value;
            }
            else
            {
                const string errorFmt = "Attribute key \"{0}\" at line {1} in file {2} was not found.";
                string errorString = String.Format(errorFmt, key, _lineNumber, _pathName);
                throw new Exception(errorString);
            }
        }

        /// <summary>
        /// Double.TryParse uses the current culture, so whether "1.5" parses depends on the decimal
        /// separator in use.
        /// </summary>
        public void RetrieveValue(string key, out double value)
        {
            string valueString;
            RetrieveValue(key, out valueString);
            if (!Double.TryParse(valueString, out value))
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is not valid.";
                string errorString = String.Format(errorFmt, key, valueString, _lineNumber, _pathName);
                throw new Exception(errorString);
            }
        }

        public void RetrieveValue(string key, out int value)
        {
            string valueString;
            RetrieveValue(key, out valueString);
            if (!Int32.TryParse(valueString, out value))
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is not valid.";
                string errorString = String.Format(errorFmt, key, valueString, _lineNumber, _pathName);
                throw new Exception(errorString);
            }
        }

        /// <summary>
        /// Never throws. A missing key gives defaultValue, which may be null.
        /// </summary>
        public void RetrieveValue(string key, out string value, string defaultValue)
        {
            XmlAttribute xmlAttribute;
            value = TryGetValue(key, out xmlAttribute) ? xmlAttribute.Value : defaultValue;
        }

        /// <summary>
        /// An empty string stands for "missing", so both an absent key and count="" give
        /// defaultValue. A non-empty value that does not parse, such as count="abc", throws.
        /// </summary>
        public void RetrieveValue(string key, out int value, int defaultValue)
        {
            string valueString;
            RetrieveValue(key, out valueString, "");
            if (valueString != "")
            {
                if (!Int32.TryParse(valueString, out value))
                {
                    const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is not valid.";
                    string errorString = String.Format(errorFmt, key, valueString, _lineNumber, _pathName);
                    throw new Exception(errorString);
                }
            }
            else
            {
                value = defaultValue;
            }
        }

        /// <summary>
        /// Works like the int version: an empty or absent value gives the default, and an
        /// unparsable value throws.
        /// </summary>
        public void RetrieveValue(string key, out double value, double defaultValue)
        {
            string valueString;
            RetrieveValue(key, out valueString, "");
            if (valueString != "")
            {
                if (!Double.TryParse(valueString, out value))
                {
                    const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is not valid.";
                    string errorString = String.Format(errorFmt, key, valueString, _lineNumber, _pathName);
                    throw new Exception(errorString);
                }
            }
            else
            {
                value = defaultValue;
            }
        }

        /// <summary>
        /// Bounds are inclusive. For example, with the range 1 to 10, "10" passes and "12" is
        /// parsed and then throws. A missing or unparsable value throws before the range is
        /// checked.
        /// </summary>
        public void RetrieveValue(string key, out int value, int minValue, int maxValue)
        {
            RetrieveValue(key, out value);
            if (value < minValue || value > maxValue)
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is outside the range of {4} to {5}.";
                string errorString = String.Format(errorFmt, key, value, _lineNumber, _pathName, minValue, maxValue);
                throw new Exception(errorString);
            }
        }

        public void RetrieveValue(string key, out double value, double minValue, double maxValue)
        {
            RetrieveValue(key, out value);
            if (value < minValue || value > maxValue)
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is outside the range of {4} to {5}.";
                string errorString = String.Format(errorFmt, key, value, _lineNumber, _pathName, minValue, maxValue);
                throw new Exception(errorString);
            }
        }

        /// <summary>
        /// The assert requires the default to lie within the range. The range check then applies
        /// both to a parsed value and to the default.
        /// </summary>
        public void RetrieveValue(string key, out int value, int defaultValue, int minValue, int maxValue)
        {
            Trace.Assert(defaultValue >= minValue && defaultValue <= maxValue);
            RetrieveValue(key, out value, defaultValue);
            if (value < minValue || value > maxValue)
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is outside the range of {4} to {5}.";
                string errorString = String.Format(errorFmt, key, value, _lineNumber, _pathName, minValue, maxValue);
                throw new Exception(errorString);
            }
        }

        /// <summary>
        /// Follows the int version. The range check works on the value after the default has been
        /// applied.
        /// </summary>
        public void RetrieveValue(string key, out double value, double defaultValue, double minValue, double maxValue)
        {
            Trace.Assert(defaultValue >= minValue && defaultValue <= maxValue);
            RetrieveValue(key, out value, defaultValue);
            if (value < minValue || value > maxValue)
            {
                const string errorFmt = "Attribute({0}={1}) found at line {2} in file {3} is outside the range of {4} to {5}.";
                string errorString = String.Format(errorFmt, key, value, _lineNumber, _pathName, minValue, maxValue);
                throw new Exception(errorString);
            }
        }
    }
}
