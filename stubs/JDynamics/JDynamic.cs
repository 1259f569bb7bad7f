// Stand-in for outside code: the JDynamics library (JDynamics.JDynamic) is not available, so this
// small replacement gives what the project calls. It is a dynamic view over JSON that hands the
// parsing on to Newtonsoft.Json.
using System.Dynamic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JDynamics
{
    /// <summary>
    /// Dynamic access to a JSON text: d.a.b gives a nested JDynamic for an object or array, the
    /// plain value for a scalar, and null for a missing member. ToString (and so Convert.ToString)
    /// gives the node as compact JSON text.
    /// </summary>
    public class JDynamic : DynamicObject
    {
        private readonly JToken token;

        public JDynamic(string json)
            : this(JToken.Parse(json))
        {
        }

        private JDynamic(JToken token)
        {
            this.token = token;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            JObject o = token as JObject;
            JToken t = o == null ? null : o[binder.Name];
            if (t == null || t.Type == JTokenType.Null)
            {
                result = null;
            }
            else if (t is JValue)
            {
                result = ((JValue)t).Value;
            }
            else
            {
                result = new JDynamic(t);
            }
            return true;
        }

        public override string ToString()
        {
            return token.ToString(Formatting.None);
        }
    }
}
