using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;
using UnityEngine.SceneManagement;

/// <summary>
/// ChapterManager is used in the Start menu to select the chapter to load.
/// </summary>
public class ChapterManager : MonoBehaviour
{
    /// <summary>
    /// Last Awake wins.
    /// </summary>
    private static ChapterManager instance;
    /// <summary>
    /// Accessor to the active ChapterManager 
    /// </summary>
    public static ChapterManager Instance => instance;

    [InfoBox("Name of the scene that will be launched when using the 'Start custom chapter' button on the splashscreen.")]
    public string customChapter;
    public GameObject startCustomButton;

    /// <summary>
    /// If you want to start a specific save, enter the Save in this field.
    /// </summary>
    public Save saveToRestore;

    /// <summary>
    /// Subscribe to this to be called whenever the current chapter is unloaded.
    /// </summary>
    [HideInInspector]
    public UnityEvent OnExit;

    /// <summary>
    /// The current chapter being played.
    /// </summary>
    public string currentChapter;

    private void Awake()
    {
        instance = this;
    }

    private void Start(){

        // An empty customChapter hides the custom-start button; any other value shows it.
        if (customChapter == string.Empty){
            startCustomButton.SetActive(false);
        }
        else{
            startCustomButton.SetActive(true);
        }
    }

    public void StartTutorial()
    {
        MenuManager.Instance.StartGame();
        DisplayManager.Instance.chapterLoadingOverlay.SetActive(true);

        LaunchChapter("TutorialScene");
    }
    public void StartChapter(string sceneName)
    {
        MenuManager.Instance.StartGame();
        DisplayManager.Instance.chapterLoadingOverlay.SetActive(true);
        LaunchChapter(sceneName);
    }

    public void StartCustomChapter()
    {
        // No overlay is set here because LaunchChapter turns it on itself.
        MenuManager.Instance.StartGame();
        LaunchChapter(customChapter);
    }

    public void ChapterSelect(string sceneName)
    {
        MenuManager.Instance.StartGame();
        DisplayManager.Instance.chapterLoadingOverlay.SetActive(true);
        LaunchChapter(sceneName, true);
    }

    public void ResumeChapter()
    {
        MenuManager.Instance.StartGame();
        // Set before loading so the incoming scene can read saveToRestore when it starts.
        saveToRestore = SaveManager.Instance.GetProgress();

        LaunchChapter(saveToRestore.chapter);

    }


    private void Update()
    {
    }

    /// <summary>
    /// Launches a scene in additive mode and optionally restores a checkpoint.
    /// </summary>
    /// <param name="sceneName">The scene to launch.</param>
    /// <param name="restoreCheckpoint">Whether to restore a checkpoint.</param>
    public void LaunchChapter(string sceneName, bool restoreCheckpoint = false)
    {
        // The overlay goes up before OnExit runs, so listeners tear down state behind it.
        DisplayManager.Instance.chapterLoadingOverlay.SetActive(true);
        // Give scripts a chance to clean up outgoing state.

        if (OnExit != null)
            OnExit.Invoke();
        currentChapter = sceneName;


        // Support restoring a specific checkpoint.
        if (restoreCheckpoint)
            saveToRestore = SaveManager.Instance.GetCheckpoint(sceneName);


        // Additive loading keeps the menu scene and its managers loaded alongside the chapter.
        // UnloadChapter removes it later.
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
    }

    /// <summary>
    /// Unloads a scene, keeping it open longer takes memory without doing anything.
    /// </summary>
    /// <param name="sceneName">Scene to unload.</param>
    public void UnloadChapter(string sceneName)
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }

    /// <summary>
    /// Triggers the event for the outgoing chapter.
    /// </summary>
    public void ExitChapter()
    {
        if (OnExit != null)
            OnExit.Invoke();
    }
}
