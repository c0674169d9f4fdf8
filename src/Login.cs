/*
 * Signs the user in on the start screen. Start checks a saved TOKEN with the server and goes
 * straight to the main panel on "pass"; otherwise, or with no token, prefs are wiped and
 * CheckUnique asks whether this device is already bound to an account, locking the form to that
 * account's email if so. LoginButton posts email, password and device id, and on a JSON reply
 * saves UID, EMAIL and TOKEN to PlayerPrefs, which the next Start and Partner read.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class Login : MonoBehaviour
    {
    public InputField emailInput;
    public InputField passwordInput;
    public Button loginButton;
    public Button registerButton;
    public Text alertText;

    private void Start()
        {
        // A missing key reads as the empty string, so a first run goes straight to the device
        // check.
        if (PlayerPrefs.GetString("TOKEN") != string.Empty)
            {
            CheckUserSaveData();
            }
        else
            {
            CheckUnique();
            }
        }

    public void GoToRePassword()
        {
        GUI.instance.repassPanel.SetActive(true);
        GUI.instance.loginPanel.SetActive(false);
        }

    public void CheckUserSaveData()
        {
        StartCoroutine(CheckDataAndClear(API.make("action.php?type=check_user_save_data")));
        }

    IEnumerator CheckDataAndClear(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // Check user by id
        if (www.text == "pass")
            {
            // Go to main
            GUI.instance.startPanel.SetActive(false);
            GUI.instance.mainPanel.SetActive(true);
            }
        else
            {
            // Data is not real
            PlayerPrefs.DeleteAll();

            CheckUnique();
            }
        }

    // ************// Login Zone(Start) //************
    public void CheckUnique()
        {
        Hashtable message = new Hashtable();
        // SystemInfo.deviceUniqueIdentifier is the key for the device check; LoginButton and
        // Register send the same value.
        message["unique"] = SystemInfo.deviceUniqueIdentifier;

        StartCoroutine(CheckID(API.make("action.php?type=start_chk", message)));
        }

    IEnumerator CheckID(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        print(www.text);

        Device myObject = new Device();
        myObject = JsonUtility.FromJson<Device>(www.text);

        // Any status other than "pass" counts as a bound device: registering is disabled and the
        // email field is filled and locked, so only that account can log in here.
        if (myObject.status != "pass")
            {
            // Disable register button becuase otherwise will conflict
            registerButton.interactable = false;

            // Tell user old email
            emailInput.text = myObject.email;
            emailInput.interactable = false;
            alertText.text = "เครื่องจะไม่สามารถลงชื่อเข้าใช้บัญชีอื่นได้\nหลังจากออกจากบัญชีล่าสุด ในเวลา 7 วัน";
            }
        }

    public void LoginButton()
        {
        Hashtable message = new Hashtable();
        message["email"] = emailInput.text;
        message["password"] = passwordInput.text;
        message["unique"] = SystemInfo.deviceUniqueIdentifier;

        StartCoroutine(StartLogin(API.make("login.php", message)));
        }

    IEnumerator StartLogin(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        // These two strings are a wrong login; any other reply that is not JSON, a failed request
        // among them, is a failure.
        if (www.text == "email_not_find" || www.text == "wrong_password")
            {
            alertText.text = "อีเมล์หรือรหัสผ่านไม่ถูกต้อง";
            }
        else if (!www.text.StartsWith("{"))
            {
            alertText.text = "เข้าสู่ระบบไม่สำเร็จ";
            }
        else
            {
            // Data is correct
            MyData myObject = new MyData();
            myObject = JsonUtility.FromJson<MyData>(www.text);

            // These three keys are the saved session; Register stores the same keys after sign-up.
            PlayerPrefs.SetInt("UID", myObject.uid);
            PlayerPrefs.SetString("EMAIL", myObject.email);
            PlayerPrefs.SetString("TOKEN", myObject.token);

            // Go to main
            GUI.instance.startPanel.SetActive(false);
            GUI.instance.mainPanel.SetActive(true);
            }
        }

    public void ClearAlert()
        {
        alertText.text = string.Empty;
        }

    public void GotoIvitePanel()
        {
        GUI.instance.chkUplinePanel.SetActive(true);
        GUI.instance.loginPanel.SetActive(false);
        }

    // Sub
    public class Device
        {
        public string status;
        public string email;
        }

    public class MyData
        {
        public int uid;
        public string token;
        public string email;
        }
    }
    //************// Login Zone(End) //************
