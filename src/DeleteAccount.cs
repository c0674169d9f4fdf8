/*
 * Sends the typed password to the server to delete the account and reacts to the reply: a wrong
 * password or an empty reply shows an alert, and anything else wipes local prefs and quits.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class DeleteAccount : MonoBehaviour
    {
    public InputField password;

    public void Delete()
        {
        Hashtable message = new Hashtable();
        // The password is sent under the key "newPassword", the same key NewPassword uses for its
        // new password.
        message["newPassword"] = password.text;

        StartCoroutine(DeleteResult(API.make("action.php?type=delete_account", message)));
        }

    IEnumerator DeleteResult(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        if (www.text == "wrong_password")
            {
            Alert.instance.ShowAlert("ผิดพลาด", "คุณใส่รหัสผ่านผิด");
            }
        else if (www.text == string.Empty)
            {
            Alert.instance.ShowAlert("ผิดพลาด", "ลบบัญชีไม่สำเร็จ");
            }
        else
            {
            // Any other reply clears all saved prefs and quits; a failed request leaves them.
            PlayerPrefs.DeleteAll();
            Application.Quit();
            }
        }
    }
