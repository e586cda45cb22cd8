/*
 * Toggles the settings panel, hiding it when it is shown and showing it when it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsUIController : MonoBehaviour {

	public GameObject settingsPanel;

	/* Toggle the settings screen */
	public void updateSettingsMenu() {
		settingsPanel.SetActive(!settingsPanel.activeSelf);
	}
}
