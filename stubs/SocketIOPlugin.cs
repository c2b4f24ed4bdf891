// Small replacement of the socket plugin's JSONObject and SocketIO.SocketIOEvent, parsing with
// Newtonsoft.Json.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    readonly JToken m_Token;

    public JSONObject(string json) { m_Token = JToken.Parse(json); }
    JSONObject(JToken token) { m_Token = token; }
    public static JSONObject Create(string json) { return new JSONObject(json); }

    public JSONObject this[string key] { get { return GetField(key); } }
    public JSONObject this[int index]
    {
        get { return m_Token is JArray a && index < a.Count ? new JSONObject(a[index]) : null; }
    }
    public JSONObject GetField(string name)
    {
        return m_Token is JObject o && o.TryGetValue(name, out JToken v) ? new JSONObject(v) : null;
    }
    public string str { get { return m_Token.Type == JTokenType.String ? (string)m_Token : null; } }
    public float n { get { return m_Token.Type == JTokenType.Integer || m_Token.Type == JTokenType.Float ? (float)m_Token : 0f; } }
    public float f { get { return n; } }
    public int Count { get { return m_Token is JContainer c ? c.Count : 0; } }
    public override string ToString() { return m_Token.ToString(Formatting.None); }
}

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name { get; set; }
        public JSONObject data { get; set; }
        public SocketIOEvent(string name) : this(name, null) { }
        public SocketIOEvent(string name, JSONObject data) { this.name = name; this.data = data; }
        public override string ToString() { return string.Format("[SocketIOEvent: name={0}, data={1}]", name, data); }
    }
}
