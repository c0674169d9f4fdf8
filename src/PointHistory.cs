/*
 * Loads the point history when the history menu opens and lists it. The reply is JSON records
 * joined by "|", and each becomes a copy of the box template showing the type, the signed amount
 * and the time.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class PointHistory : MonoBehaviour
    {
    public static PointHistory instance;

    public Text detail;
    public Text date;
    public Text point;
    public GameObject targetPanel;
    public GameObject box;

    private void Awake()
        {
        instance = this; ;
        }

    public void GetUserData()
        {
        StartCoroutine(UserPointHistory(API.make("action.php?type=chk_point_history")));
        }

    private IEnumerator UserPointHistory(WWW www)
        {
        Alert.instance.SwitchLoading();
        yield return www;
        Alert.instance.SwitchLoading();

        string mData = www.text;

        // Each piece between "|" must be a whole JSON record with type, point_change and
        // date_time.
        string[] mArray = mData.Split(char.Parse("|"));

        PointData data = new PointData();

        for (int i = 0; i < mArray.Length; i++)
            {
            data = JsonUtility.FromJson<PointData>(mArray[i]);

            string nPoint = EditPoint(data.point_change);

            CreateBox(data.type, nPoint, data.date_time);
            }
        }

    /// <summary>
    /// Texts are set before Instantiate, so any of them inside box are copied with this entry; the
    /// copy is named dummyBox and made active.
    /// </summary>
    public void CreateBox(string type, string pointChange, string dateTime)
        {
        detail.text = type;
        date.text = dateTime;
        point.text = pointChange;

        GameObject mBox = Instantiate(box) as GameObject;
        mBox.transform.SetParent(targetPanel.transform);
        mBox.name = "dummyBox";
        mBox.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        mBox.SetActive(true);
        }

    private static string EditPoint(float point)
        {
        string mSymbol;
        if (point >= 0)
            {
            mSymbol = "+ ";
            }
        else
            {
            mSymbol = "- ";
            }

        // The minus sign is dropped so the prefix carries the sign: -0.5 gives "- 0.50", and 3
        // gives "+ 3.00".
        string editPoint = point.ToString("F2").Replace("-", string.Empty);

        string nPoint = mSymbol + editPoint;
        return nPoint;
        }

    public class PointData
        {
        public string type;
        public float point_change;
        public string date_time;
        }
    }
