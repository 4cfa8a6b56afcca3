/*
 * Fills one entry of the chapter list with a localized title, sizes its title box, and either
 * wires the button to start that chapter or shows a locked look. Init clears earlier click
 * listeners, so it can be called again on the same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChapterSelectButton : MonoBehaviour
{
    public TextMeshProUGUI title;
	public TextMeshProUGUI description;
	public Button button;
	public Image background;

	public Color disabledTextColor;
	public Color defaultTextColor;

	public Sprite disabledBackground;

	public void Init(string chapterIdentifier, string sceneName, Sprite backgroundImage, bool shouldScroll)
	{
		// The tutorial is always unlocked and starts through StartTutorial rather than by scene
		// name.
		bool is_tutorial = chapterIdentifier == "tutorial";

		title.text = LocalizationManager.Instance.GetText(chapterIdentifier + "-title");
		var temp = title.transform.GetComponent<RectTransform>().sizeDelta;
        // Only "chapter4" and "chapter4a" get a title box 160 units tall; every other identifier
        // gets 80.
        temp.y = chapterIdentifier == "chapter4" || chapterIdentifier == "chapter4a" ? 160 : 80;
		title.transform.GetComponent<RectTransform>().sizeDelta = temp;
		button.onClick.RemoveAllListeners();
		gameObject.GetComponent<SelectableHighlightRule>().autoScroll = shouldScroll;

		// Unlocked when the scene has a checkpoint, for the tutorial, or while the
		// DebugModeManager component is enabled.
		if (SaveManager.Instance.HasCheckpoint(sceneName) || is_tutorial || DebugModeManager.Instance.enabled)
		{
			button.interactable = true;

			if (is_tutorial)
			{
				button.onClick.AddListener(() => ChapterManager.Instance.StartTutorial());
			}
			else
			{
				button.onClick.AddListener(() => ChapterManager.Instance.ChapterSelect(sceneName));
			}

			description.text = LocalizationManager.Instance.GetText(chapterIdentifier + "-description");
			background.sprite = backgroundImage;

			title.color = defaultTextColor;
            description.color = defaultTextColor;
		}
		else
		{
			// Special button for unvisited chapters...
			button.interactable = false;
			description.text = "?";
			background.sprite = disabledBackground;
			title.color = disabledTextColor;
            description.color = disabledTextColor;
		}
	}
}
