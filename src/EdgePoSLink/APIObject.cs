/*
 * Wraps one JSON record from an API reply and reads typed values from it by key; APIResponse
 * creates one per record, and APIObjects holds lists of them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace VelriRia.EdgePoSLink
{
    internal class APIObject
    {
        private JObject _jObject;

        public JObject JObject { get { return _jObject; } }

        public APIObject(JObject jObject)
        {
            _jObject = jObject;
        }

        /// <summary>
        /// A missing, null or empty value comes back as an empty string.
        /// </summary>
        public string Get(string key)
        {
            var ret = _jObject.Value<string>(key);
            if(string.IsNullOrEmpty(ret)) ret = string.Empty;
            return ret;
        }

        public int GetInt(string key)
        {
            return _jObject.Value<int>(key);
        }

        /// <summary>
        /// If direct conversion throws, the value is read as a string and parsed instead, e.g. the
        /// text "12.5".
        /// </summary>
        public double GetDouble(string key)
        {
            try
            {
                return _jObject.Value<double>(key);
            }
            catch (Exception)
            {
                return Convert.ToDouble(_jObject.Value<string>(key));
            }
        }

        public DateTime GetDate(string key)
        {
            return _jObject.Value<DateTime>(key);
        }

        /// <summary>
        /// A missing or null key gives an empty list.
        /// </summary>
        public APIObjects GetArray(string key)
        {            
            var objs = new APIObjects();
            var orders = _jObject.Value<JArray>(key);
            if(orders != null)
                foreach (JObject o in orders)
                    objs.Add(new APIObject(o));

            return objs;
        }

    }

}
