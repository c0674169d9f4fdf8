/*
 * Handles sign-up. EmailValidate asks the server about the email and sets emailPass, CheckPassword
 * sets passPass from the two password fields, and CheckAllPassRegis enables the submit button only
 * while both flags are true. RegisterNow posts email, password, upline and device id; a reply with
 * a nonzero uid is saved to PlayerPrefs under the same keys Login uses, and the main panel opens.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class Register : MonoBehaviour
    {
    public static Register instance;

    public string upline;

    public Text alertText;

    public InputField emailInput;
    public InputField passInput;
    public InputField pass2Input;

    public Button submitButton;
    public Text submitText;

    public bool emailPass;
    public bool passPass;

    private void Awake()
        {
        instance = this;
        }

    // ************// Register (Start) //************
    public void EmailValidate()
        {
        // The email goes in the query string, escaped, so characters such as "+" or "&" arrive
        // intact.
        string serverUrl = "action.php?type=email_validate&email=" + WWW.EscapeURL(emailInput.text);
        StartCoroutine(EmailValidateServer(API.make(serverUrl)));
        }

    /// <summary>
    /// emailPass changes only after the reply arrives, so CheckAllPassRegis run in the same frame
    /// as EmailValidate still sees the previous value.
    /// </summary>
    IEnumerator EmailValidateServer(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // Only "pass" leaves submitText unchanged; any reply other than "pass" or "duplicate", a
        // failed request included, counts as a bad format.
        if (www.text == "pass")
            {
            // emailPass
            emailPass = true;
            }
        else if (www.text == "duplicate")
            {
            // have an email.
            submitText.text = "อีเมล์ถูกใช้งานแล้ว";
            emailPass = false;
            }
        else
            {
            // Email format not correct.
            submitText.text = "รูปแบบอีเมล์ไม่ถูกต้อง";
            emailPass = false;
            }
        }

    public void CheckPassword()
        {
        // Both fields need 6 or more characters and must match; "secret" and "secreT" fail on the
        // match.
        if ((passInput.text.Length < 6) || (pass2Input.text.Length < 6))
            {
            passPass = false;
            }
        else if (passInput.text == pass2Input.text)
            {
            // Next
            passPass = true;
            }
        else
            {
            passPass = false;
            }
        }

    public void CheckAllPassRegis()
        {
        // Both flags must already be true when this runs; it reads them and does not re-run either
        // check.
        if ((emailPass == true) && (passPass == true))
            {
            submitButton.interactable = true;

            submitText.text = "ตกลง";
            submitText.color = Color.black;
            }
        else
            {
            submitButton.interactable = false;
            submitText.text = "ใส่ข้อมูลให้ถูกต้อง";
            submitText.color = Color.white;
            }
        }

    public void RegisterNow()
        {
        Hashtable message = new Hashtable();
        message["email"] = emailInput.text;
        message["password"] = passInput.text;
        message["upline"] = upline;
        message["unique"] = SystemInfo.deviceUniqueIdentifier;

        StartCoroutine(StartRegister(API.make("register.php", message)));
        }

    public void BackToInvite()
        {
        // Open Invite Panel
        GUI.instance.registerPanel.SetActive(false);
        GUI.instance.chkUplinePanel.SetActive(true);

        // Clear Data
        emailInput.text = string.Empty;
        passInput.text = string.Empty;
        pass2Input.text = string.Empty;
        submitText.text = string.Empty;
        }

    IEnumerator StartRegister(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        MyData myObject = new MyData();
        // A reply that is not account JSON, such as an error word or a failed request, stores nothing.
        if (www.text.StartsWith("{"))
            {
            myObject = JsonUtility.FromJson<MyData>(www.text);
            }
        // A parsed reply whose uid is 0 or missing is also treated as a failed sign-up.
        if (myObject.uid == 0)
            {
            Alert.instance.ShowAlert("ผิดพลาด", "สมัครสมาชิกไม่สำเร็จ");
            yield break;
            }

        PlayerPrefs.SetInt("UID", myObject.uid);
        PlayerPrefs.SetString("EMAIL", myObject.email);
        PlayerPrefs.SetString("TOKEN", myObject.token);

        // Go to main
        GUI.instance.startPanel.SetActive(false);
        GUI.instance.mainPanel.SetActive(true);
        }

    public class MyData
        {
        public int uid;
        public string token;
        public string email;
        }
    }
