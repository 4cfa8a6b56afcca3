/*
 * Lets Json.NET build condition trees by passing each JSON object to ConditionFactor.Deserialize,
 * which picks the concrete node type.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ConditionFactorConverter : JsonCreationConverter<ConditionFactor> {
    protected override ConditionFactor Create(Type objectType, JObject jObject) {
        return ConditionFactor.Deserialize(jObject);
    }

    private bool FieldExists(string fieldName, JObject jObject) {
        return jObject[fieldName] != null;
    }
}
