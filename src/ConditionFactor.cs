/*
 * Node types for a condition tree. Logic nodes join child nodes with and/or, value nodes hold a
 * named test with string arguments and an optional negation, and ToString prints the tree as a
 * readable expression.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class ConditionFactor {
    public string type;
    public ConditionFactor(string type) {
        this.type = type;
    }

    public static ConditionFactor Deserialize(JObject jObject) {
        var type = (string)jObject.GetValue("type");
        // A JSON object without "type" becomes an "auto" node. For other value types the bool cast
        // of "not" throws if that field is absent, and args starts empty.
        if(type == null) return new ConditionFactor("auto");
        else if(type == "and" || type == "or") return new ConditionLogicFactor(type, jObject);
        else return new ConditionValueFactor(type, (bool)jObject.GetValue("not"));
    }

    public override string ToString() {
        return type;
    }
}

[Serializable]
public partial class ConditionLogicFactor : ConditionFactor {
    public List<ConditionFactor> args;

    public override string ToString() {
        // Prints only the first two children, for example "(a() and !b(x))".
        return "(" + args[0].ToString() + " " + type + " " + args[1].ToString() + ")";
    }
}

[Serializable]
public class ConditionValueFactor : ConditionFactor {
    public List<string> args;
    public bool not;
    public ConditionValueFactor(string type, bool not) : base(type) {
        this.not = not;
        args = new List<string>();
    }

    public override string ToString() {
        return (not ? "!" : "") + type + "(" + string.Join(",", args.ToArray()) + ")";
    }
}
