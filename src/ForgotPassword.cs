/*
 * Sends a typed email to the password-reset endpoint and shows the outcome; BackToLogin swaps the
 * reset panel for the login panel.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class ForgotPassword : MonoBehaviour
    {
    public InputField email;

    //ก่อน
    public void BackToLogin()
        {
        GUI.instance.loginPanel.SetActive(true);
        GUI.instance.repassPanel.SetActive(false);
        }

    // หลัง
    public void RequestNewPassword()
        {
        if (email.text != string.Empty)
            {
            Hashtable message = new Hashtable();
            message["email"] = email.text;

            StartCoroutine(Result(API.make("forgot_password/forgot_password.php", message)));
            }
        }

    IEnumerator Result(WWW www)
        {
        // Wait
        Alert.instance.SwitchLoading();
        yield return www;
        print(www.text);

        // After
        Alert.instance.SwitchLoading();

        if (www.text == "email_not_found")
            {
            Alert.instance.ShowAlert("ผิดพลาด", "ไม่พบอีเมล์ของคุณในระบบ");
            }
        else if (www.text == email.text)
            {
            Alert.instance.ShowAlert("สำเร็จ", "รหัสใหม่ส่งไปทางอีเมล์ของคุณเรียบร้อย");
            }

        email.text = string.Empty;
        }
    }
