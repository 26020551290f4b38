// Small replacement for Facebook's MiniJSON (Facebook.MiniJSON): Json.Deserialize gives Dictionary<string, object>,
// List<object>, long, double, string, bool or null, handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            // A null json throws ArgumentNullException from StringReader here, whereas MiniJSON
            // returns null.
            JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return toValue(JToken.ReadFrom(reader));
        }

        private static object toValue(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        dict[property.Name] = toValue(property.Value);
                    }
                    return dict;
                case JTokenType.Array:
                    List<object> list = new List<object>();
                    foreach (JToken item in (JArray)token)
                    {
                        list.Add(toValue(item));
                    }
                    return list;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
