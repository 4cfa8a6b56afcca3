/// <summary>
/// Serializable record of a sequence id and a priority; the empty constructor lets serializers
/// create it.
/// </summary>
[System.Serializable]
public class HintTrigger
{
    public string sequence_id;
    public int priority;
    public HintTrigger() { }
    public HintTrigger(string sequence_id, int priority)
    {
        this.sequence_id = sequence_id;
        this.priority = priority;
    }
}
