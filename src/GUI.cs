/*
 * Holds the scene's panels and texts as a singleton that other scripts reach through GUI.instance,
 * set in Awake. MenuSelect switches the menu list: it destroys every object tagged dummyBox, shows
 * only the child named after the menu, and for four menu names starts that screen's data load,
 * whose boxes are then rebuilt afresh. The remaining methods toggle confirm panels, fill alert and
 * header texts, and open outside pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI : MonoBehaviour
    {
    public static GUI instance;

    [Header("Panel")]
    public GameObject configPanel;

    public GameObject startPanel;
    public GameObject mainPanel;
    public GameObject loginPanel;
    public GameObject chkUplinePanel;
    public GameObject registerPanel;
    public GameObject repassPanel;
    public GameObject fixAlert;
    public Text fixText;
    public GameObject partnerPanel;
    public Text headerName;
    public GameObject downlinePanel;
    public GameObject createUsername;
    public GameObject myUsername;
    public InputField myUsernameInput;

    public GameObject announcerPanel;
    public Text announcerText;

    public GameObject confirmPanel;
    public GameObject withdrawConfirmPanel;
    public Text withDrawConfirmText;
    public GameObject menuListPanel;

    public GameObject partnerIcon;
    public GameObject tradeAlertTimeIcon;
    public GameObject chatMenuButton;

    // Rank Color
    public Image rankBG;

    private void Awake()
        {
        // Set in Awake so it is ready before other scripts use it from their Start or later.
        instance = this;
        }

    public void MenuSelect(string menu)
        {
        // Clearing first removes the boxes the previous list screen created, so reopening a screen
        // does not stack old rows under new ones.
        ClearDummyBox();

        // Children are matched by exact GameObject name; if none matches, every child is hidden.
        for (int i = 0; i < menuListPanel.transform.childCount; i++)
            {
            if (menuListPanel.transform.GetChild(i).name == menu)
                {
                menuListPanel.transform.GetChild(i).gameObject.SetActive(true);
                }
            else
                {
                menuListPanel.transform.GetChild(i).gameObject.SetActive(false);
                }
            }

        // Auto Run
        if (menu == "ranking")
            {
            Ranking.instance.GetRankingData();
            }
        else if (menu == "downline")
            {
            MyDownline.instance.GetDownlineData();
            }
        else if (menu == "my_withdraw")
            {
            Withdraw.instance.GetWithdrawList();
            }
        else if (menu == "point_history")
            {
            // show your history
            PointHistory.instance.GetUserData();
            }
        }

    public void ConfirmWithdraw()
        {
        // The item name comes from Settings and must be set before this is called, or whatever
        // value it holds is shown.
        withDrawConfirmText.text = "คุณกำลังทำรายการแลก\n" + Settings.instance.withdrawItemNameShow;
        withdrawConfirmPanel.SetActive(!withdrawConfirmPanel.activeSelf);
        }

    public void ConfirmButton()
        {
        confirmPanel.SetActive(!confirmPanel.activeSelf);
        }

    public void FixShow(string message)
        {
        fixAlert.SetActive(true);
        fixText.text = message;
        }

    public void Pukkard(string message)
        {
        announcerPanel.SetActive(true);
        announcerText.text = message;
        }

    public void ShowUsername(string username, int current, int max)
        {
        // A fixed placeholder name means no username exists yet, so the create form shows instead
        // of the username field.
        if (username == "ยังไม่ได้สร้าง")
            {
            myUsername.SetActive(false);
            createUsername.SetActive(true);
            }
        else
            {
            myUsernameInput.text = username;

            myUsername.SetActive(true);
            createUsername.SetActive(false);
            }
        // For current 3 and max 10 the header ends in "(3/10)".
        headerName.text = "เพื่อน (" + current.ToString() + "/" + max.ToString() + ")";
        }

    private void ClearDummyBox()
        {
        // Objects are found by tag, not by name, so only boxes whose template carries the dummyBox
        // tag are removed.
        GameObject[] objs = GameObject.FindGameObjectsWithTag("dummyBox");
        for (int kk = 0; kk < objs.Length; kk++)
            {
            Destroy(objs[kk]);
            }
        }

    #region Links
    public void Facebook()
        {
        Application.OpenURL("https://www.facebook.com/ExampleApp/");
        }

    public void Line()
        {
        Application.OpenURL("http://line.me/ti/p/%40example");
        }

    public void Adpom()
        {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app");
        }
    #endregion Links
    }
