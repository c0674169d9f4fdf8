/*
 * Keeps the sound and vibrate toggles in PlayerPrefs as the strings "True" or "False", and lets
 * the player register a 10-digit wallet number with the server. CheckWalletNumber formats the
 * number and asks the server whether it is free, and WalletResult enables the confirm button only
 * on the reply "pass". UseThisWalletNumber then sends the same formatted number and reloads user
 * data; UserData hides the entry field once the server returns a wallet. Other scripts read the
 * toggles, trade_charge and the withdraw item names through the static instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    public static Settings instance;
    public Toggle vibrate;
    public Toggle playSound;
    public string withdrawItemName;
    public string withdrawItemNameShow;
    public InputField walletNumber;
    public InputField walletShow;
    public Button confirmWalletButton;
    public Text confirmWalletText;
    public float trade_charge;
    public bool isTradeTime;

    private void Start()
    {
        // Only the exact strings "True" or "False" change the toggle; with no saved key, the
        // toggle keeps the state set in the scene.
        if(PlayerPrefs.GetString("SettingsVibrate") == "True")
        {
            vibrate.isOn = true;
        }
        else if(PlayerPrefs.GetString("SettingsVibrate") == "False")
        {
            vibrate.isOn = false;
        }


        if(PlayerPrefs.GetString("SettingsPlaySound") == "True")
        {
            playSound.isOn = true;
        }
        else if (PlayerPrefs.GetString("SettingsPlaySound") == "False")
        {
            playSound.isOn = false;
        }

        print("vibrate " + PlayerPrefs.GetString("SettingsVibrate") + " sound " + PlayerPrefs.GetString("SettingsPlaySound"));
    }

    private void Awake()
    {
        // Set in Awake so that scripts reading Settings.instance in their own Start, such as
        // WithdrawButton, find it already assigned.
        instance = this;
    }

    public void CheckWalletNumber()
    {
        // Ten digits become three groups: "0123456789" gets a hyphen at index 3, giving
        // "012-3456789", then one at index 7, giving "012-345-6789".
        if (walletNumber.text.Length == 10)
        {
            string newPhone = walletNumber.text.Insert(3, "-");
            newPhone = newPhone.Insert(7, "-");
            print(newPhone);
            Hashtable playerInfo = new Hashtable();
            playerInfo["wallet"] = newPhone;
            StartCoroutine(WalletResult(API.make("action.php?type=check_wallet", playerInfo)));
        }
        else
        {
            // Any other length disables confirmation without asking the server.
            confirmWalletButton.interactable = false;
            confirmWalletText.text = "ใส่เบอร์ให้ถูกต้อง!";

        }
    }

    private IEnumerator WalletResult(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        print(www.text);

        if(www.text == "pass")
        {
            confirmWalletButton.interactable = true;
            confirmWalletText.text = "ตกลง";
        }
        else
        {
            confirmWalletButton.interactable = false;
            confirmWalletText.text = "มีผู้ใช้งานเบอร์นี้แล้ว!";
        }
    }

    public void UseThisWalletNumber()
    {
        // Applies the same two hyphen insertions as CheckWalletNumber.
        string newPhone = walletNumber.text.Insert(3, "-");
        newPhone = newPhone.Insert(7, "-");
        print(newPhone);
        Hashtable playerInfo = new Hashtable();
        playerInfo["wallet"] = newPhone;
        StartCoroutine(UseResult(API.make("action.php?type=use_wallet", playerInfo)));

    }

    private IEnumerator UseResult(WWW www)
    {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // The reply text is not checked; the reloaded user data decides whether the wallet is
        // shown as registered.
        UserData.instance.UpdateUserDataOnStart();
    }

    public void SaveSettingsVibrate()
    {
        // bool.ToString gives "True" or "False", the exact strings Start compares against.
        PlayerPrefs.SetString("SettingsVibrate", vibrate.isOn.ToString());
    }

    public void SaveSettingsPlaySound()
    {
        PlayerPrefs.SetString("SettingsPlaySound", playSound.isOn.ToString());
    }
}
