/*
 * Handles the inviter step before registration. The typed username is checked against a web
 * endpoint, and the reply pass, notfind or itsfull sets the label text and colour, whether
 * checkButton is usable, and Register's upline. The navigation methods switch between the login,
 * inviter-check and register panels held by GUI, either carrying the typed inviter to Register or
 * clearing it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheckUpline : MonoBehaviour {

	public InputField inviteUsername;

	public Button checkButton;
	public Text checkInviteTextButtonAlert;


	public void CheckInviteUsername () {
		StartCoroutine(CheckOnServerInviteUsername());
	}

	public void ClearInviteTextButton () {
		checkInviteTextButtonAlert.text = "ตรวจสอบ";
		// Resets the label and lower-cases the typed name in place.
		inviteUsername.text = inviteUsername.text.ToLower ();
	}

	IEnumerator CheckOnServerInviteUsername () {
		string urlServer = "http://api.example/adpom/api_v3/action.php?type=chk_invite&username="+inviteUsername.text;
		WWW www = new WWW(urlServer);
		// The checking label appears only while the request is unfinished; the coroutine then
		// waits for the response.
		if (!www.isDone) {
			checkInviteTextButtonAlert.text = "กำลังตรวจสอบ";
		yield return www;
		}
		// A reply other than these three leaves the label, the button and upline unchanged.
		if(www.text == "pass"){
			checkInviteTextButtonAlert.color = Color.black;
			checkInviteTextButtonAlert.text = "ตกลง";
			checkButton.interactable = true;
			Register.instance.upline = inviteUsername.text;
		}else if (www.text == "notfind"){
			checkInviteTextButtonAlert.color = Color.white;
			checkInviteTextButtonAlert.text = "ไม่พบ username ที่ค้นหา";
			checkButton.interactable = false;
			Register.instance.upline = string.Empty;
		}else if (www.text == "itsfull"){
			checkInviteTextButtonAlert.color = Color.white;
			checkInviteTextButtonAlert.text = "ไอดีนี้ชวนเพื่อนเกินขีดจำกัดแล้ว";
			checkButton.interactable = false;
			Register.instance.upline = string.Empty;
		}
	}

	public void BackToLogin () {
		GUI.instance.chkUplinePanel.SetActive (false);
		GUI.instance.loginPanel.SetActive (true);
	}

	public void GoToRegisPanel () {
		// Both panels are toggled rather than set, so from check shown and register hidden they
		// swap.
		GUI.instance.registerPanel.SetActive (!GUI.instance.registerPanel.activeSelf);
		GUI.instance.chkUplinePanel.SetActive (!GUI.instance.chkUplinePanel.activeSelf);
		// The typed name is passed on whether or not it was checked.
		Register.instance.upline = inviteUsername.text;
		if (Register.instance.upline!=string.Empty) {
			Register.instance.alertText.text = "ไอดีผู้ชวนคุณคือ " + Register.instance.upline;
		} else {
			Register.instance.alertText.text = string.Empty;
		}
	}

	public void GoToRegisPanelSkip () {
		GUI.instance.registerPanel.SetActive (!GUI.instance.registerPanel.activeSelf);
		GUI.instance.chkUplinePanel.SetActive (!GUI.instance.chkUplinePanel.activeSelf);
		Register.instance.upline = string.Empty;
		Register.instance.alertText.text = string.Empty;
		this.inviteUsername.text = string.Empty;
	}
}
