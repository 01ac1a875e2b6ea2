/*
 * Parses a semicolon-separated list of name=value pairs into Parameter objects and looks values up
 * by name, with typed readers for dates and booleans. The constructor parses the raw string once
 * and keeps the resulting list. Every lookup goes through GetParameter, which scans the list in
 * order and returns the first match, so when a name repeats, the earliest entry wins. A missing
 * name reads as an empty string or a caller-supplied default.
 */
using System;
using System.Collections.Generic;

namespace VelriRia {
    public class Parameter {
        public String Name { get; set; }
        public string Value { get; set; }
    }

    public class ParameterString {
        private string _parameterStringRaw;
        private List<Parameter> _parameters;

        public string ParameterStringRaw {
            get {
                return _parameterStringRaw;
            }
        }

        public List<Parameter> Parameters {
            get {
                if (_parameters == null) {
                    _parameters = new List<Parameter>();
                }

                return _parameters;
            }
        }

        public ParameterString(string parameterStringRaw, bool ignoreErrors) {
            _parameterStringRaw = parameterStringRaw;
            _parameters = ParseParameterString(parameterStringRaw, ignoreErrors);

        }

        public string GetParameterValue(string parameterName) {
            return GetParameterValue(parameterName, null);
        }

        public Nullable<DateTime> GetValueAsDate(string parameterName) {
            string stringValue = GetParameterValue(parameterName);

            if (string.IsNullOrEmpty(stringValue)) {
                return null;
            } else {

                // The first eight characters are read as a four-digit year, a two-digit month and
                // a two-digit day. A shorter value makes Substring throw, and out-of-range parts
                // make the DateTime constructor throw.
                DateTime value = new DateTime(
                    Convert.ToInt32(stringValue.Substring(0, 4)),
                    Convert.ToInt32(stringValue.Substring(4, 2)),
                    Convert.ToInt32(stringValue.Substring(6, 2)));

                return value;
            }
        }

        public bool GetValueAsBool(string parameterName) {
            string stringValue = GetParameterValue(parameterName);

            stringValue = stringValue.ToLower();

            decimal decimalValue = default(decimal);

            // A numeric value counts as true only when it is above zero, so "2" is true while "0"
            // and "-1" are false. A missing parameter arrives as "", which fails TryParse and
            // matches no word below, so it reads false.
            if (decimal.TryParse(stringValue, out decimalValue)) {

                return decimalValue > 0;


            } else {
                // The value was lowercased above, so "YES" and "True" also match.
                return stringValue == "true" || stringValue == "t" || stringValue == "yes" || stringValue == "ok";
            }





        }

        public string GetParameterValue(string parameterName, string defaultValue) {
            Parameter parameter = GetParameter(parameterName);

            // A missing parameter without a default returns "", which looks the same to callers as
            // a parameter present with an empty value.
            if (parameter == null) {
                if (defaultValue != null)
                    return defaultValue;
                else
                    return "";
            }

            return parameter.Value;
        }

        public Parameter GetParameter(string parameterName) {
            foreach (Parameter parameter in Parameters) {
                // Both names are trimmed and lowercased, so " Mode" matches "mode". Values are
                // never trimmed.
                if (parameter.Name.Trim().ToLower() == parameterName.Trim().ToLower()) {
                    return parameter;
                }
            }

            return null;
        }

        /// <summary>
        /// Parses the parameter string into a List of Parameter objects. This object factory method will throw
        /// an exception if the parameterString is malformed.
        /// parameterString items look like this
        /// name=value;name2=value2;name3=value3
        /// </summary>
        /// <param name="parameterString"></param>
        public static List<Parameter> ParseParameterString(string parameterString, bool ignoreErrors) {

            List<Parameter> parameters = new List<Parameter>();

            try {
                string[] parts = parameterString.Split(';');

                foreach (string part in parts) {
                    try {
                        // Empty segments, such as those left by a trailing or doubled semicolon,
                        // are skipped.
                        if (string.IsNullOrEmpty(part)) {
                            continue;
                        }

                        // Splitting into at most two parts keeps later '=' signs in the value, so
                        // "a=b=c" gives name "a" and value "b=c". A part with no '=' gets an empty
                        // value.
                        string[] keyValuePair = part.Split(new char[] { '=' }, 2);

                        Parameter parameter = new Parameter();
                        parameter.Name = keyValuePair[0];
                        parameter.Value = keyValuePair.Length == 1 ? string.Empty : keyValuePair[1];
                        parameters.Add(parameter);

                    } catch (Exception exception) {
                        if (!ignoreErrors) {
                            throw;
                        }
                    }


                }



            } catch (Exception exception) {
                // With ignoreErrors set, a null parameterString makes Split throw here and an
                // empty list is returned.
                if (!ignoreErrors) {
                    throw;
                }
            }


            return parameters;

        }


    }
}
