using System.Collections.Generic;
using Newtonsoft.Json;
using Xunit;

/// <summary>
/// A chapter's document read as ChapterConfig reads it, and the transition that ConditionManager
/// picks from the variables and the uploads.
/// </summary>
public class ConditionTests
{
    const string Document = @"[
{""id"":""a"",""title"":""Start"",""content"":""Hello"",""character"":""host"",""isInterruption"":false,""interruptionSkip"":0,""isReplay"":false,""filename"":""a.ogg"",""duration"":2,""program_id"":""1"",""setVariable"":"""",""tags"":[""intro""],""transitions"":[
 {""pre_id"":""a"",""post_id"":""b"",""condition"":"""",""conditionTree"":{""type"":""and"",""args"":[{""type"":""sequenceSent"",""not"":false,""args"":[""x"",""1""]},{""type"":""variable"",""not"":false,""args"":[""mood"",""happy""]}]},""weight"":200},
 {""pre_id"":""a"",""post_id"":""c"",""condition"":"""",""conditionTree"":{""type"":""variable"",""not"":true,""args"":[""mood"",""happy""]},""weight"":100},
 {""pre_id"":""a"",""post_id"":""a"",""condition"":"""",""conditionTree"":"""",""weight"":-1}]},
{""id"":""b"",""title"":""B"",""content"":""B"",""character"":""host"",""isInterruption"":false,""interruptionSkip"":0,""isReplay"":false,""filename"":""b.ogg"",""duration"":2,""program_id"":""1"",""setVariable"":"""",""tags"":[],""transitions"":[]},
{""id"":""c"",""title"":""C"",""content"":""C"",""character"":""host"",""isInterruption"":false,""interruptionSkip"":0,""isReplay"":false,""filename"":""c.ogg"",""duration"":2,""program_id"":""1"",""setVariable"":"""",""tags"":[],""transitions"":[]},
{""id"":""x"",""title"":""X"",""content"":""X"",""character"":""caller"",""isInterruption"":false,""interruptionSkip"":0,""isReplay"":false,""filename"":""x.ogg"",""duration"":2,""program_id"":""2"",""setVariable"":"""",""tags"":[],""transitions"":[]}]";

    static Chapter Read(string document)
    {
        return JsonConvert.DeserializeObject<Chapter>("{\"sequences\":" + document.Replace("\"conditionTree\":\"\"", "\"conditionTree\":{}") + "}");
    }

    [Fact]
    public void DocumentBecomesSequencesAndTheConditionsPickTheTransition()
    {
        new Play();
        Chapter chapter = Read(Document);
        SequenceManager.Instance.SetSequences(chapter);
        Sequence start = SequenceManager.Instance.Get("a");
        Assert.Equal(new List<string> { "INTRO" }, start.tags);

        var tree = (ConditionLogicFactor)start.transitions[0].conditionTree;
        Assert.Equal(2, tree.args.Count);
        Assert.Equal(new List<string> { "x", "1" }, ((ConditionValueFactor)tree.args[0]).args);
        Assert.Equal("(sequenceSent(x,1) and variable(mood,happy))", tree.ToString());
        Assert.Equal("!variable(mood,happy)", start.transitions[1].conditionTree.ToString());
        Assert.Equal("auto", start.transitions[2].conditionTree.type);

        // No variable: the negated condition holds.
        Assert.Equal("c", ConditionManager.FindFirstPossibleTransition(start).transition.post_id);

        // The variable alone is not enough for the "and", and it stops the negated one: the
        // default, the last transition, plays.
        VariableManager.Instance.Set("mood", "Happy");
        Assert.Equal("a", ConditionManager.FindFirstPossibleTransition(start).transition.post_id);

        // With x uploaded to station 1 the "and" holds, and the upload is consumed.
        var upload = new Upload("x", "1", 0, 0, new List<string>());
        UploadManager.Instance.uploads.Add(upload);
        ExecutedTransition executed = ConditionManager.FindFirstPossibleTransition(start);
        Assert.Equal("b", executed.transition.post_id);
        Assert.Same(upload, executed.upload);
        Assert.True(upload.consumed);
    }
}
