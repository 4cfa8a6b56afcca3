using UnityEngine;

public class UAP_Video_SettingsMenu : MonoBehaviour
{
	// Called when Close button is pressed
	public void OnCloseButtonPressed()
	{
		// Destroys the whole GameObject this component sits on, not just the component.
		Destroy(gameObject);
	}
}
