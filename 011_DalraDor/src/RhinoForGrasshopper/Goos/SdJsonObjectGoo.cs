/*
 * Wraps a Newtonsoft JObject as Grasshopper data. Duplicate deep-clones the object, ToString
 * prints compact JSON, and CastTo hands out either the object itself or its text. CastFrom accepts
 * a JObject, or any goo whose script variable parses as a JSON object. In both cases it passes the
 * object through SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined before storing it.
 */
#region Class SdJsonObjectGoo

using System;
using Grasshopper.Kernel.Types;
using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;

namespace DalraDor.Goos
{
    public class SdJsonObjectGoo : GH_Goo<JObject>
    {
        /// <summary>
        /// A goo built with no arguments holds an empty object, so it is valid from the start.
        /// </summary>
        public SdJsonObjectGoo()
        {
            Value = new JObject();
        }

        public SdJsonObjectGoo(JObject jobj)
        {
            Value = jobj;
        }

        public override bool IsValid => Value != null;

        public override string TypeName => "JSON Object";
        public override string TypeDescription => "A JSON object.";

        public override IGH_Goo Duplicate()
        {
            return new SdJsonObjectGoo(Value == null ? null : (JObject)Value.DeepClone());
        }

        public override string ToString()
        {
            return Value?.ToString(Formatting.None) ?? "null";
        }

        /// <summary>
        /// Returns false without touching target when Value is null. The checks run in order, so a
        /// Q of object matches the first branch and receives the JObject.
        /// </summary>
        public override bool CastTo<Q>(ref Q target)
        {
            if (!IsValid) return false;
            if (typeof(Q).IsAssignableFrom(typeof(JObject)))
            {
                // Hands out the held instance rather than a copy, so changes made to it show up in
                // this goo.
                target = (Q)(object)Value;
                return true;
            }

            if (typeof(Q).IsAssignableFrom(typeof(string)))
            {
                target = (Q)(object)ToString();
                return true;
            }

            if (typeof(Q).IsAssignableFrom(typeof(GH_String)))
            {
                target = (Q)(object)new GH_String(ToString());
                return true;
            }

            return base.CastTo(ref target);
        }

        /// <summary>
        /// Anything the branches below do not take, including script text that cannot be parsed,
        /// goes to the base CastFrom.
        /// </summary>
        public override bool CastFrom(object source)
        {
            if (source == null) return false;

            switch (source)
            {
                case JObject jObj:
                    // Cloning first keeps the stored object separate from the caller's instance.
                    var cloned = (JObject)jObj.DeepClone();
                    Value = (JObject)ElviDex.Common.Utilities.SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined(cloned, false);
                    return true;
                case IGH_Goo script:
                    switch (script.ScriptVariable()?.ToString())
                    {
                        case var scriptString when !String.IsNullOrEmpty(scriptString):
                            try
                            {
                                // Script text such as [1,2] is a JSON array and throws here, while
                                // the literal null yields a null object. Both cases fall through
                                // to the base cast.
                                var scriptJObj = JsonConvert.DeserializeObject<JObject>(scriptString);
                                if (scriptJObj != null)
                                {
                                    Value = (JObject)ElviDex.Common.Utilities.SdNewtonsoftJsonUtils.RemoveOrReplaceUndefined(scriptJObj, false);
                                    return true;
                                }
                            }
                            catch { }
                            break;
                    }
                    break;
            }
            return base.CastFrom(source);
        }
    }
}

#endregion // Class SdJsonObjectGoo
