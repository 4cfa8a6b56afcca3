/*
 * An edge from one sequence id to another, with a condition string, its parsed tree, and a weight
 * computed from that tree.
 */
using Newtonsoft.Json;

[System.Serializable]
public class Transition
{
    public string pre_id;
    public string post_id;
    public string condition;
    [JsonConverter(typeof(ConditionFactorConverter))]
    public ConditionFactor conditionTree;
    public int weight;

    public Transition(string pre_id, string post_id, string condition, ConditionFactor conditionTree)
    {
        this.pre_id = pre_id;
        this.post_id = post_id;
        this.condition = condition;
        this.conditionTree = conditionTree;
        // Weight is computed only here, so changing conditionTree afterwards does not update it.
        this.weight = ConditionManager.WeighSubtree(this.conditionTree);
    }

    public static int SortByWeight(Transition t1, Transition t2)
    {
        // The arguments are compared in reverse so that larger weights sort first.
        return t2.weight.CompareTo(t1.weight);
    }

    public override string ToString()
    {
        // Looks both ids up through SequenceManager.Instance, so it needs that instance to exist.
        return "Transition from " + SequenceManager.Instance.Get(pre_id) + " to " + SequenceManager.Instance.Get(post_id);
    }
}
