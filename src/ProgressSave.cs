/*
 * Save holds the chapter and the string variables, and ProgressSave extends it with the current
 * record state, uploads and triggered hints.
 */
using System.Collections.Generic;
public class ProgressSave : Save
{
    public string currentRecordId;
    public bool currentRecordIsScrambled;
    public List<Upload> uploads;
    public List<HintTrigger> triggeredHints;
}

public class Save
{
    public string chapter;
    public Dictionary<string, string> variables;
}
