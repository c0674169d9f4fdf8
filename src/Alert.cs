/*
 * Shows and hides one alert dialog with a title and detail text, plus a loading overlay that
 * SwitchLoading flips on each call. Other scripts reach it through the static instance set in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class Alert : MonoBehaviour {

	public static Alert instance;

		public GameObject alertPanel;
		public Text alertTitle;
		public Text alertDetail;

		public GameObject loadingPanel;

	void Awake()
	{
		instance = this;
	}

	public void ShowAlert(string title, string detail)
	{
		alertPanel.SetActive(true);
		alertTitle.text = title;
		alertDetail.text = detail;
	}

	public void CloseAlert()
	{
		alertPanel.SetActive(false);
	}
	public void SwitchLoading () {
		loadingPanel.SetActive(!loadingPanel.activeSelf);
	}
		
}
