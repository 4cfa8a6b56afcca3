/*
 * Picks the transition that follows a sequence by testing each transition's condition tree against
 * the current sequence, the target sequence, the game variables and the player's uploads.
 * FindFirstPossibleTransition drives the search. EvaluateSubtree sends and/or nodes to
 * EvaluateLogicSubtree and leaf factors to EvaluateValueSubtree, and both of those recurse back
 * into EvaluateSubtree. A match made with an upload marks that upload consumed and saves progress,
 * so later evaluations see the change. WeighSubtree scores a tree without evaluating it.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// ConditionManager makes it possible to evaluate complex conditions without having to write extensive if conditions.
/// The main function is FindFirstPossibleTransition.
/// </summary>
public static class ConditionManager
{

    /// <summary>
    /// Given the current Sequence, this method looks if the Sequence has Transitions.
    /// If it has, it evaluates the condition tree of each Transition in order, first without an upload
    /// and then against each upload from the most recent one, and returns the first Transition that matches.
    /// </summary>
    /// <returns></returns>
    public static ExecutedTransition FindFirstPossibleTransition(Sequence currentSequence)
    {
        List<Upload> uploads = UploadManager.Instance.uploads;
        List<Transition> transitions = currentSequence.GetOrderedTransitions();

        // An empty transition list yields null, so callers must handle getting no transition at
        // all.
        if (transitions.Count <= 0)
            return null;

        // Start past the end of the list (no upload), then go through the uploads from the latest one.
        for (int i = Mathf.Max(uploads.Count,1); i >= 0; i--)
        {
            // The next value for an upload. One of the conditions supports empty upload.
            Upload candidateUpload = (i < uploads.Count) ? uploads[i] : null;

            // The enclosing loop counts down from Max(uploads.Count, 1) to 0, and an index at or
            // past the end means no upload. With 3 uploads it tries null, then uploads[2], [1] and
            // [0]; with no uploads it tries null twice. Every transition is tried for one
            // candidate before the next candidate is taken, so a match in the no-upload pass beats
            // any match that needs an upload.
            foreach (var transition in transitions)
            {
                // A transition whose root factor is auto is skipped here, though the fallback
                // below can still return it if it is last.
                if (transition.conditionTree.type == "auto") continue;
                Sequence targetSequence = SequenceManager.Instance.Get(transition.post_id);
                if (EvaluateSubtree(transition.conditionTree, currentSequence, targetSequence, transition, candidateUpload))
                {
                    if (candidateUpload != null)
                    {
                        // Consumption is recorded before returning, so an uploadConsumed condition
                        // evaluated later reads true for this upload.
                        candidateUpload.consumed = true;
                        SaveManager.Instance.SaveProgress();
                    }
                    return new ExecutedTransition(transition, candidateUpload);
                }
            }
        }

        // If no transition matched, we return the last transition as a default scenario.
        return new ExecutedTransition(transitions[transitions.Count - 1], null);
    }

    /// <summary>
    /// And adds both sides and or keeps the larger. A variable or a specific sequenceSent scores
    /// 100, a wildcard sequenceSent 0, the other upload leaves 50, auto -1 and any other type 1.
    /// Example: and(variable, sequenceSentTitled) scores 150, while or of the same two scores 100.
    /// </summary>
    public static int WeighSubtree(ConditionFactor subTree)
    {
        switch (subTree.type)
        {
            case "and":
                var andCond = (ConditionLogicFactor)subTree;
                return WeighSubtree(andCond.args[0]) + WeighSubtree(andCond.args[1]);
            case "or":
                var orCond = (ConditionLogicFactor)subTree;
                return Mathf.Max(WeighSubtree(orCond.args[0]) , WeighSubtree(orCond.args[1]));
            case "variable":
                return 100;
            case "sequenceSent":
                var sentCond = (ConditionValueFactor)subTree;
                if (sentCond.args[0] == "*") return 0;
                else return 100;
            case "sequenceSentTitled":
                return 50;
            case "sequenceSentFrom":
                return 50;
            case "sequenceSentTagged":
                return 50;
            case "sequenceSentSpokenBy":
                return 50;
            case "auto":
                return -1;
            default:
                return 1;
        }
    }
    
    
    private static bool EvaluateSubtree(ConditionFactor subTree, Sequence currentSequence, Sequence targetSequence, Transition transition, Upload candidateUpload)
    {
        switch (subTree.type)
        {
            case "and":
            case "or":
                return EvaluateLogicSubtree(subTree, currentSequence, targetSequence, transition, candidateUpload);
            case "sequenceSent":
            case "sequenceSentFrom":
            case "sequenceSentTitled":
            case "uploadConsumed":
            case "sequenceSentTagged":
            case "sequenceSentSpokenBy":
                // With no upload these leaves fail before the not flag is applied, so even a
                // negated upload condition is false in the no-upload pass.
                if (candidateUpload == null) return false;
                return EvaluateValueSubtree(subTree, currentSequence, targetSequence, transition, candidateUpload);
            // These leaves don't read the upload and so can match in the no-upload pass.
            case "isSpeaking":
            case "variable":
            case "currentSequenceHasTag":
                return EvaluateValueSubtree(subTree, currentSequence, targetSequence, transition, candidateUpload);
            case "auto":
                return true;
            default:
                // An unknown factor type fails this transition rather than throwing.
                Debug.Log("Warning -- This transition has been ignored: " + transition + "After: " + currentSequence);
                return false;
        }
    }

    private static bool EvaluateLogicSubtree(ConditionFactor subTree, Sequence currentSequence, Sequence targetSequence, Transition transition, Upload candidateUpload){

        // Only args[0] and args[1] are read, and && and || short-circuit, so the second branch is
        // skipped once the first decides the result.
        var cond = (ConditionLogicFactor)subTree;
        switch (subTree.type)
        {
            case "and":
                return EvaluateSubtree(cond.args[0], currentSequence, targetSequence, transition, candidateUpload) &&
                       EvaluateSubtree(cond.args[1], currentSequence, targetSequence, transition, candidateUpload);
            case "or":

                return EvaluateSubtree(cond.args[0], currentSequence, targetSequence, transition, candidateUpload) ||
                       EvaluateSubtree(cond.args[1], currentSequence, targetSequence, transition, candidateUpload);
        }
        return false;
    }
    
    private static bool EvaluateValueSubtree(ConditionFactor subTree, Sequence currentSequence, Sequence targetSequence, Transition transition, Upload candidateUpload){

        var cond = (ConditionValueFactor)subTree;
        bool value = false;
        switch (subTree.type)
        {
            case "sequenceSent":
                // In the wildcard form any uploaded sequence matches as long as args[1] equals the
                // receiving program id. When the target is an interruption, the upload's loop_id
                // must also equal the current loopCount. In the other form args[0] must also equal
                // the uploaded sequence id.
                if (cond.args[0] == "*") {
                    
                    value =  candidateUpload.program_id == cond.args[1];
                    if (targetSequence.isInterruption) value = value && candidateUpload.loop_id == TimeLoopManager.Instance.loopCount;
                } else if (candidateUpload.sequence_id == cond.args[0] && candidateUpload.program_id == cond.args[1]) value = true;
                else value = false;

                break;
            case "sequenceSentFrom":
                value = SequenceManager.Instance.Get(candidateUpload.sequence_id).program_id == cond.args[0] &&
                        candidateUpload.program_id == cond.args[1];
                break;
            case "sequenceSentTitled":
                // Uppercasing both sides makes the title comparison ignore case.
                value = SequenceManager.Instance.Get(candidateUpload.sequence_id).title.ToUpper() == cond.args[0].ToUpper() &&
                        candidateUpload.program_id == cond.args[1];
                break;
            case "sequenceSentSpokenBy":
                value = SequenceManager.Instance.Get(candidateUpload.sequence_id).character == cond.args[0] &&
                        candidateUpload.program_id == cond.args[1];
                break;
            case "sequenceSentTagged":
                // Only the argument is uppercased, so a match needs the tag stored in uppercase in
                // sequence_tags.
                value = candidateUpload.sequence_tags.Contains(cond.args[0].ToUpper()) &&
                        candidateUpload.program_id == cond.args[1];
                break;
            case "isSpeaking":
                value = currentSequence.character == cond.args[0];
                break;
            case "variable":
                value = VariableManager.Instance.Eval(cond.args[0], cond.args[1]);
                break;
            case "uploadConsumed":
                value = candidateUpload.consumed;
                break;
            case "currentSequenceHasTag":
                // Unlike sequenceSentTagged, this tag is compared without any change of case.
                value = currentSequence.tags.Contains(cond.args[0]);
                break;
            default:
                Debug.Log("Warning -- This transition has been ignored: " + transition + "After: " + currentSequence);
                return false;
        }
        // The not flag inverts every leaf that reaches this line; the default branch returns
        // before it.
        value = cond.not ? !value : value;
        return value;

    }



}
