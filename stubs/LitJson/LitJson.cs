// Small replacement for LitJson: JsonMapper.ToObject reads JSON into JsonData (Count, int indexer, ToJson),
// handed on to Newtonsoft.Json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public class JsonData
    {
        private readonly JToken m_Token;

        internal JsonData(JToken token)
        {
            m_Token = token;
        }

        // Elements of an array, or members of an object.
        public int Count { get { return ((JContainer)m_Token).Count; } }

        public JsonData this[int index]
        {
            get { return new JsonData(((IList<JToken>)m_Token)[index]); }
        }

        public string ToJson()
        {
            return m_Token.ToString(Formatting.None);
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json)
        {
            JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return new JsonData(JToken.ReadFrom(reader));
        }
    }
}
