/*
 * Checks that the two new-password fields match and are long enough, enabling the confirm button
 * only then, and posts the new password to the server.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class NewPassword : MonoBehaviour
    {
    public InputField pass1;
    public InputField pass2;
    public Text buttonText;
    public Button confirm;

    public void ChkPassword()
        {
        // Runs on each edit, and the mismatch is checked first, so "abc" against "abcd" shows the
        // mismatch message, not the length one.
        if (pass1.text != pass2.text)
            {
            buttonText.text = "รหัสผ่านใหม่ไม่ตรงกัน";
            confirm.interactable = false;
            }
        else if (pass2.text.Length < 6 && pass1.text.Length < 6)
            {
            buttonText.text = "ต้องมีความยาวอย่างน้อย 6 ตัวอักษร";
            confirm.interactable = false;
            }
        else
            {
            buttonText.text = "ตกลง";
            confirm.interactable = true;
            }
        }

    public void CreateNewPassword()
        {
        Hashtable message = new Hashtable();
        message["newPassword"] = pass1.text;

        StartCoroutine(StartRegister(API.make("action.php?type=new_password", message)));
        }

    /// <summary>
    /// Any reply from the server shows the success message; a failed request shows an error instead.
    /// </summary>
    IEnumerator StartRegister(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        if (www.text == string.Empty)
            {
            Alert.instance.ShowAlert("ผิดพลาด", "เปลี่ยนรหัสผ่านไม่สำเร็จ");
            yield break;
            }

        // UI Change
        Alert.instance.ShowAlert("สำเร็จ", "เปลี่ยนรหัสผ่านใหม่เรียบร้อยจ้า");

        // Fields are cleared and confirm disabled, so ChkPassword must pass again before another
        // change can be sent.
        pass1.text = string.Empty;
        pass2.text = string.Empty;

        confirm.interactable = false;

        buttonText.text = "สร้างรหัสผ่านใหม่";
        }
    }
