using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// Opt-in with no marked members: the constructor builds args, so the converter's fill leaves
/// them alone.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public partial class ConditionLogicFactor {
    /// <summary>
    /// Builds args from the JSON "args" array: nested and/or trees, and value conditions with
    /// their own "args" strings.
    /// </summary>
    public ConditionLogicFactor(string type, JObject jObject) : base(type) {
        args = new List<ConditionFactor>();
        foreach (JObject child in jObject["args"]) {
            ConditionFactor factor = Deserialize(child);
            if (factor is ConditionValueFactor valueFactor && child["args"] != null) {
                valueFactor.args.AddRange(child["args"].ToObject<List<string>>());
            }
            args.Add(factor);
        }
    }
}
