/*
 * Record of one upload: sequence and program ids, a loop id, a timestamp and sequence tags. The
 * constructor with arguments leaves consumed false, so it changes only by assignment.
 */
using System.Collections.Generic;

[System.Serializable]
public class Upload
{
    public string sequence_id;
    public string program_id;
    public int loop_id;
    public float timestamp;
    public bool consumed;
    public List<string> sequence_tags;

    public Upload() { }
    public Upload(string sequence_id, string program_id, int loop_id, float timestamp, List<string> sequence_tags)
    {
        this.sequence_id = sequence_id;
        this.program_id = program_id;
        this.loop_id = loop_id;
        this.timestamp = timestamp;
        this.sequence_tags = sequence_tags;
    }
}
