/*
 * Drives a demo menu with intro, disclaimer and ending views switched by a MenuStateMachine,
 * exposes the last awakened component through a static Instance, and stores typed email addresses.
 * Awake registers the states, OnEnable and Start both open intro, and ShowEnding runs the chapter
 * exit event before showing the ending view. SaveEmail appends non-blank input to a text file
 * named after the current local date, so each day gets its own file.
 */
using Sirenix.OdinInspector;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PAX_DemoMenu : MonoBehaviour
{
    private static PAX_DemoMenu instance;

    MenuStateMachine.MenuStateMachine msm;
    public GameObject introView;
    public GameObject disclaimerView;
    public GameObject endingView;
    public TMP_InputField inputField;
    public Image inputButtonImage;
    public Sprite inputButtonSubmit;
    public Sprite inputButtonDone;

    public static PAX_DemoMenu Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {

        // Each Awake overwrites this, so when there are several copies the last one awakened wins.
        instance = this;
        msm = GetComponent<MenuStateMachine.MenuStateMachine>();

        // Each state pairs a name with a list of other state names and the view it shows.
        // Registering them here works because Awake runs before OnEnable, which calls Init on the
        // first activation.
        msm.AddState(new MenuStateMachine.State("intro", new string[] { "disclaimer" }, introView));
        msm.AddState(new MenuStateMachine.State("disclaimer", new string[] { "intro" }, disclaimerView));
        msm.AddState(new MenuStateMachine.State("ending", new string[] { "intro" }, endingView));
    }

    void Start()
    {
        LocalizationManager.Instance.SwitchTextLanguage("En");
        LocalizationManager.Instance.SwitchAudioLanguage("En");
        msm.Init("intro");
    }

    public void StartDemoChapter()
    {
        ChapterManager.Instance.ChapterSelect("PAX_Chapter2Scene");
    }

    public void TypeEmail()
    {
        inputButtonImage.sprite = inputButtonSubmit;
    }

    /// <summary>
    /// Blank or whitespace-only input is ignored, so Restart can call this without checking the
    /// field first.
    /// </summary>
    public void SaveEmail()
    {

        if (inputField.text.Trim() == string.Empty)
        {
            return;
        }

        Debug.Log(Application.persistentDataPath + "/" + "emails_" + System.DateTime.Now.ToString("MM-dd-yyyy") + ".txt");

        string filePath = Application.persistentDataPath + "/" + "emails_" + System.DateTime.Now.ToString("MM-dd-yyyy") + ".txt";
        TextWriter writer;

        if (!File.Exists(filePath))
        {
            var stream = File.Create(filePath);
            stream.Close();
            writer = new StreamWriter(filePath);
            writer.WriteLine(inputField.text);
        }
        else
        {
            writer = new StreamWriter(filePath, true);
            writer.WriteLine(inputField.text);
        }

        writer.Close();

        // Clearing the field and showing the done sprite marks the entry as stored until TypeEmail
        // switches the sprite back.
        inputField.text = string.Empty;
        inputButtonImage.sprite = inputButtonDone;

    }

    public void Restart()
    {
        SaveEmail();
        RestartManager.RestartGame();
    }


    public void OnEnable()
    {
        msm.Init("intro");
    }

    [Button]
    public void ShowEnding()
    {
        ChapterManager.Instance.OnExit.Invoke();
        gameObject.SetActive(true);
        msm.Init("ending");
        MenuManager.Instance.radialMenuMapper.gameObject.SetActive(false);
    }

}
