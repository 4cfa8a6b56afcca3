/*
 * Persists game state with ES3 under three kinds of key: progress, one checkpoint per chapter, and
 * the last ending reached. SaveProgress gathers the chapter, variables, recorded clip, uploads and
 * triggered hints from their managers. The load methods return null when the key is absent.
 */
using System;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    private static SaveManager instance;
    public static SaveManager Instance { get { return instance; } }
    public string[] ignoreProgressChapters = { "TutorialScene" };
    void Awake()
    {
         instance = this;
    }

    public void SaveProgress()
    {
        // Chapters listed in ignoreProgressChapters never write progress.
        if( Array.IndexOf(ignoreProgressChapters, ChapterManager.Instance.currentChapter) > -1){
            return; // we're in an ignored chapter, progress save shouldn't already exist but let's be defensive
        }
        ProgressSave save = new ProgressSave();
        save.chapter = ChapterManager.Instance.currentChapter;
        save.variables = VariableManager.Instance.variables;
        Sequence record = RecordManager.Instance.currentRecord;
        // Only the record's id and whether it carries the SCRAMBLED tag are saved, not the
        // sequence itself.
        save.currentRecordId = record == null ? null : record.id;
        save.currentRecordIsScrambled = record == null ? false : record.tags.Contains("SCRAMBLED");
        save.uploads = UploadManager.Instance.uploads;
        save.triggeredHints = HintSystemManager.Instance.triggeredHints;
        ES3.Save("progress", save);
    }

    public void SaveCheckpoint()
    {
        Save save = new Save();
        save.chapter = ChapterManager.Instance.currentChapter;
        save.variables = VariableManager.Instance.variables;
        // A checkpoint holds only the chapter and variables under one key per chapter, and each
        // save overwrites it.
        ES3.Save("checkpoint_" + save.chapter, save);
    }

    public void SaveEnding(string ending)
    {
        // Uses a single key, so a later ending replaces an earlier one.
        ES3.Save("endingReached", ending);
    }

    public bool HasProgress()
    {
        return ES3.KeyExists("progress");
    }

    public bool HasCheckpoint(string chapter)
    {
        return ES3.KeyExists("checkpoint_" + chapter);
    }

    public bool HasReachedEnding(string ending)
    {
        if(HasReachedAnyEnding()){
            string savedEnding = ES3.Load<string>("endingReached");
            return savedEnding == ending;
        }
        return false;
    }

    public bool HasReachedAnyEnding()
    {
        return ES3.KeyExists("endingReached");
    }

    public ProgressSave GetProgress()
    {
        ProgressSave save = null;
        if (HasProgress())
        {
            save = ES3.Load<ProgressSave>("progress");
        }
        return save;
    }

    public Save GetCheckpoint(string chapter)
    {
        Save save = null;
        if (HasCheckpoint(chapter))
        {
            save = ES3.Load<Save>("checkpoint_" + chapter);
        }
        return save;
    }

    /// <summary>
    /// Removes only the progress key; checkpoints and the ending stay.
    /// </summary>
    public void ClearProgress()
    {
        ES3.DeleteKey("progress");
    }
}
