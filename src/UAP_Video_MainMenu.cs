using UnityEngine;

public class UAP_Video_MainMenu : MonoBehaviour
{
	// UI pieces
	public GameObject m_SettingsMenu		= null;
	
	// Called when settings button is pressed on main menu
	public void OnSettingsButtonPressed()
	{
		// Each press creates a new instance, and no reference to it is kept.
		Instantiate(m_SettingsMenu);
	}
}
