/*
 * Loads the ranking when the ranking menu opens and fills two top lists plus the user's own
 * positions. The reply holds three parts joined by "&": the user's ranks as JSON, then the point
 * list, then the view list, each list being JSON records joined by "|". Each record becomes a copy
 * of the box template, numbered and colored by its place.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class Ranking : MonoBehaviour
    {
    public static Ranking instance;

    public RawImage rank;
    public Text userText;
    public Text pointText;
    public GameObject targetPanelMostPoint;
    public GameObject targetPanelMostView;
    public GameObject box;

    public Text myRankPoint;
    public Text myRankView;

    // Rank Color
    public Text rankText;
    public Image rankBG;
    public Color[] RankColor;

    private void Awake()
        {
        instance = this;
        }

    public void GetRankingData()
        {
        StartCoroutine(UserPointHistory(API.make("action.php?type=ranking")));
        }

    private IEnumerator UserPointHistory(WWW www)
        {
        yield return www;

        ShowData(www.text);
        }

    public void ShowData(string dataTopTen)
        {
        string mData = dataTopTen;

        string[] mArray = mData.Split(char.Parse("&"));
        // Segment 2 feeds the view panel and segment 1 the point panel; a reply with fewer than
        // three segments throws here.
        string[] aArray = mArray[2].Split(char.Parse("|"));
        string[] bArray = mArray[1].Split(char.Parse("|"));

        UserRank myRank = new UserRank();
        TopRank aArrayObject = new TopRank();
        TopRank bArrayObject = new TopRank();

        myRank = JsonUtility.FromJson<UserRank>(mArray[0]);
        myRankPoint.text = "คุณอยู่อันดับที่ " + myRank.point.ToString();
        myRankView.text = "คุณอยู่อันดับที่ " + myRank.view.ToString();

        for (int i = 0; i < aArray.Length; i++)
            {
            aArrayObject = JsonUtility.FromJson<TopRank>(aArray[i]);
            // View counts print with no decimals, so 1234 shows "1234"; points below keep two
            // decimals.
            CreateBox(aArrayObject.name, aArrayObject.point.ToString("F0"), i, "view");
            }

        for (int i = 0; i < bArray.Length; i++)
            {
            bArrayObject = JsonUtility.FromJson<TopRank>(bArray[i]);
            CreateBox(bArrayObject.name, bArrayObject.point.ToString("F2"), i, "point");
            }
        }

    public void CreateBox(string type, string pointChange, int i, string rankType)
        {
        // Rank
        int mI = i + 1;
        rankText.text = mI.ToString();
        // Places 1 to 4 get their own colors and every later place shares RankColor[3], so
        // RankColor needs at least four entries; i = 5 shows "6" in that fourth color.
        if (i <= 3)
            {
            rankBG.color = RankColor[i];
            }
        else
            {
            rankBG.color = RankColor[3];
            }

        userText.text = type;
        pointText.text = pointChange;

        GameObject mBox = Instantiate(box) as GameObject;
        // Any rankType other than "view" goes to the point panel.
        if (rankType == "view")
            {
            mBox.transform.SetParent(targetPanelMostView.transform);
            }
        else
            {
            mBox.transform.SetParent(targetPanelMostPoint.transform);
            }

        mBox.name = "dummyBox";
        mBox.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        mBox.SetActive(true);
        }

    public class TopRank
        {
        public string name;
        public float point;
        }

    public class UserRank
        {
        public int view;
        public int point;
        }

    public class Time
        {
        public int time;
        }
    }
