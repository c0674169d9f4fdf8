/*
 * Runs one shared chat channel over Socket.IO. Typed text and chosen emoji are packed into a
 * uid/rank/title/name/message/channel map, emitted as a Chat event, and drawn locally through
 * CreateBox. Incoming Chat events are parsed and drawn the same way unless they carry a mute
 * command. CreateBox fills one template row (text, emoji image, name colour, star) and clones it,
 * so every message passes through those shared fields. Emoji pages are built once in Start from
 * emojiList and emojiTotal, and EmojiPointer shows one page at a time. On Android, Update lifts
 * the chat panel above the soft keyboard every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SocketIO;
using System;
using System.Text.RegularExpressions;

public class ChatRoom : MonoBehaviour {

	public static ChatRoom instance;

	[Header("Chat Settings")]
		public int totalChatLine;
		public SocketIOComponent socketIO;
		public InputField mes;
		public Text usernameText;
		public Text userText;
		public GameObject target;
		public GameObject box;
		/// <summary>
		/// Counts every row ever created and supplies the number in each clone's name.
		/// </summary>
		private int chatLine = 0;

		public Button quoteName;


		public GameObject emoPanel;
		public RawImage emoImg;

		/// <summary>
		/// Parallel to emojiTotal: page emojiList[i] has emojiTotal[i] images.
		/// </summary>
		public string[] emojiList;
		public int[] emojiTotal;

		public GameObject emojiListPanel;
		public GameObject emojiListPanelTarget;

		public GameObject emojiPanel;
		public GameObject emojiTarget;
		public Button emojiButton;

		public GameObject[] emojiTab;
		public Color emojiTabColorSelect;
		public Color emojiTabColorUnselect;

		/// <summary>
		/// Holds row numbers only so their count can be compared with totalChatLine.
		/// </summary>
		private List<string> chat = new List<string>();

		/// <summary>
		/// Index i holds the colour for rank i + 1.
		/// </summary>
		public Color[] userRankColor;
		public Color adminColor;
		public Color systemColor;
		public Color announcerColor;

		public GameObject emojiUseButton;

		public GameObject chatPanel;
		public RectTransform menuPanel;
		public RectTransform allPanel;
		public GameObject starPanel;

	void Awake()
	{
		instance = this;
	}


	void Start()
	{
		// Every user state other than normal_user gets the emoji button.
		if(UserData.instance.userState != "normal_user")
		{
			emojiUseButton.SetActive (true);
		}
		CreateEmoji ();
		// The riceballs page starts selected.
		EmojiPointer ("riceballs");

		socketIO.On("Chat", onSendMes);
	}

	private void Update()
	{

		if (Application.platform == RuntimePlatform.Android)
		{
			int keyHeight = GetKeyboardHeight();
                    if (keyHeight > 0)
                    {
						// Converts screen pixels to canvas units, e.g. a 600 px keyboard plus 61
						// on a 1920 px screen with a 1080-unit panel gives 661 × 0.5625 ≈ 371.8.
						float canvasScale = (allPanel.rect.height / Screen.height);
					float keyboarToPanelChat = (keyHeight + 61) * canvasScale;

					chatPanel.GetComponent<RectTransform>().offsetMin = new Vector2(chatPanel.GetComponent<RectTransform>().offsetMin.x, keyboarToPanelChat);
                    }
                    else
                    {
					// With no keyboard reported, the panel returns to the bottom.
					chatPanel.GetComponent<RectTransform>().offsetMin = new Vector2(chatPanel.GetComponent<RectTransform>().offsetMin.x, 0);
				}
		}
	}

	/// <summary>
	/// Returns the screen height minus the height of Android's visible window frame, which Update
	/// treats as the keyboard height.
	/// </summary>
	private int GetKeyboardHeight()
        {
		using (AndroidJavaClass unityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			AndroidJavaObject view = unityClass.GetStatic<AndroidJavaObject>("currentActivity").Get<AndroidJavaObject>("mUnityPlayer").Call<AndroidJavaObject>("getView");

			using (AndroidJavaObject rect = new AndroidJavaObject("android.graphics.Rect"))
			{
			view.Call("getWindowVisibleDisplayFrame", rect);
			return Screen.height - rect.Call<int>("height");
			}
		}
	}

	public void EmojiPanel () {
		emojiPanel.SetActive (!emojiPanel.activeSelf);
	}

	public void SendEmoji(string emojiID) {
		// The username chatowner is sent and shown as admin.
		string name = string.Empty;
		int uid = PlayerPrefs.GetInt ("UID");
		int rank = UserData.instance.rank;
		string title = UserData.instance.userState;
		if (UserData.instance.username == "chatowner") {
			name = "admin";
		} else {
			name = UserData.instance.username;
		}
		// Emoji are sent as ordinary chat text "emoji:page!number", which CreateBox recognises by
		// that prefix.
		string message = "emoji:" + emojiID;
		string channel = "all";

		Dictionary<string,string> data = new Dictionary<string,string>();
		data["uid"] = uid.ToString();
		data["rank"] = rank.ToString();
		data["title"] = title;
		data["name"] = name;
		data["message"] = message;
		data["channel"] = channel;

		socketIO.Emit("Chat",new JSONObject(data));
		// Drawn locally straight after emitting; incoming events are drawn separately by
		// onSendMes.
		CreateBox(uid,rank,data["title"],data["name"],data["message"],data["channel"]);
		EmojiPanel ();
	}

	public void SendMes()
	{
		// Empty input sends and draws nothing.
		if (mes.text != string.Empty) {
			string name = string.Empty;
			int uid = PlayerPrefs.GetInt ("UID");
			int rank = UserData.instance.rank;
			string title = UserData.instance.userState;
			if (UserData.instance.username == "chatowner") {
				name = "admin";
			} else {
				name = UserData.instance.username;
			}
			string message = mes.text;
			string channel = "all";

			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["uid"] = uid.ToString ();
			data ["rank"] = rank.ToString ();
			data ["title"] = title;
			data ["name"] = name;
			data ["message"] = message;
			data ["channel"] = channel;

			// While Mute is yes, the message is still drawn locally but never emitted, so only
			// this client sees it.
			if (PlayerPrefs.GetString ("Mute") != "yes") {
				socketIO.Emit ("Chat", new JSONObject (data));
			}
			CreateBox (uid, rank, data ["title"], data ["name"], data ["message"], data ["channel"]);
			// Clears and refocuses the field so the next message can be typed at once.
			mes.text = string.Empty;
			mes.Select ();
			mes.ActivateInputField ();
		}
	}

	public void CreateEmoji () {
		// Builds one page per emojiList entry, named after it so EmojiPointer can find it. Each
		// page gets one button per image under its first child.
		for (int emojiNum = 0; emojiNum < emojiList.Length; emojiNum++) {
			GameObject emoji = Instantiate (emojiListPanel);
			emoji.transform.SetParent (emojiListPanelTarget.transform);
			emoji.name = emojiList [emojiNum];
			emoji.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			emoji.GetComponent<RectTransform> ().offsetMax = new Vector2 (0, 0);
			emoji.GetComponent<RectTransform> ().offsetMin = new Vector2 (0, 0);
			emoji.SetActive (true);
			// Images are numbered from 1 and the path adds a leading 0, e.g. riceballs image 3
			// loads emo/riceballs/03.
			for (int imgNum = 1; imgNum <= emojiTotal [emojiNum]; imgNum++) {
					Button imgBtn = Instantiate (emojiButton);
					imgBtn.transform.SetParent (emoji.transform.GetChild (0));
					string navigation = "emo/" + emojiList [emojiNum] + "/0" + imgNum.ToString ();
					imgBtn.GetComponent<RawImage> ().texture = Resources.Load (navigation) as Texture;
					imgBtn.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
					// This page!number form is the same one CreateBox splits on '!'.
					imgBtn.GetComponent<Emoji> ().emojiId = emojiList [emojiNum] + "!" + imgNum.ToString ();
					imgBtn.gameObject.SetActive (true);
			}
		}
	}

	/// <summary>
	/// The name passed must match both a tab object's name and a page name.
	/// </summary>
	public void ShowEmojiPanelRiceballs () {
		EmojiPointer ("riceballs");
	}

	public void ShowEmojiPanelOnion () {
		EmojiPointer ("onion");
	}

	public void ShowEmojiPanelOnionPic () {
		EmojiPointer ("onion_pic");
	}

	public void ShowEmojiPanelSamwoo () {
		EmojiPointer ("samwoo");
	}

	public void ShowEmojiPanelWanWan () {
		EmojiPointer ("wan_wan");
	}

	public void ShowEmojiPanelYoyo () {
		EmojiPointer ("yoyo");
	}

	public void EmojiPointer (string nameEmo) {
		// Tabs and pages are matched by GameObject name; a name with no match leaves every tab
		// unselected and every page hidden.
		for (int i = 0; i < emojiTab.Length; i++) {
			if (emojiTab [i].name == nameEmo) {
				emojiTab [i].GetComponent<Image> ().color = emojiTabColorSelect;
			} else {
				emojiTab [i].GetComponent<Image> ().color = emojiTabColorUnselect;
			}
		}
		for (int i = 0; i < emojiListPanelTarget.transform.childCount; i++) {
			if (emojiListPanelTarget.transform.GetChild (i).name == nameEmo) {
				emojiListPanelTarget.transform.GetChild (i).gameObject.SetActive (true);
			} else {
				emojiListPanelTarget.transform.GetChild (i).gameObject.SetActive (false);
			}
		}
	}

	void onSendMes(SocketIOEvent obj)
	{
		// Each field arrives quoted; JsonToString keeps the text between the first two quotes.
		string uid = JsonToString(obj.data.GetField ("uid").ToString (), "\"");
		string rank = JsonToString(obj.data.GetField ("rank").ToString (), "\"");
		string title = JsonToString(obj.data.GetField ("title").ToString (), "\"");
		string name = JsonToString(obj.data.GetField ("name").ToString (), "\"");
		string message = JsonToString(obj.data.GetField ("message").ToString (), "\"");
		string channel = JsonToString(obj.data.GetField ("channel").ToString (), "\"");

		// uid and rank must be integers, or int.Parse throws and the message is dropped.
		int intUID = int.Parse (uid);
		int intRank = int.Parse (rank);

		// A "!mute:<uid>" message is never displayed.
		if (message.StartsWith ("!mute:")) {
			string intMute = message.Replace ("!mute:", string.Empty);
			int playerMuteUID;
			// A non-numeric target becomes 0 through TryParse.
			int.TryParse (intMute, out playerMuteUID);
			// Only an admin's mute counts.
			if (playerMuteUID == PlayerPrefs.GetInt("UID") && title == "admin") {
				// Stored in PlayerPrefs, so it outlasts the session and keeps SendMes from
				// emitting.
				PlayerPrefs.SetString ("Mute", "yes");
			}
		} else {
			CreateBox (intUID, intRank, title, name, message, channel);
		}
	}

	/// <summary>
	/// Writes one message into the shared template row, clones that row under target, and trims the
	/// oldest clone past totalChatLine.
	/// </summary>
	public void CreateBox (int uid, int rank, string title, string username, string message,string channel)
		{
		string filterMes = message;
		string[] inappropriateWord = {"ควย","เหี้ย","หี","เงี่ยน","สัส","พ่อตาย","เย็ด","แม่ตาย","พ่อมึงตาย","แม่มึงตาย","ค.ว.ย","กู","มึง","อิดอก","อิห่า","อีดอก","อีห่า","kuy","คุวย" };
		// Each listed word is replaced by *** wherever it occurs, in list order, so later words
		// only see what earlier replacements left.
		for (int i = 0; i < inappropriateWord.Length; i++) {
			if (filterMes.Contains (inappropriateWord [i])) {
				filterMes = filterMes.Replace (inappropriateWord [i], "***");
			}
		}
		// A mention is @, word characters, then at least one non-space character, e.g. "hi @bob!"
		// matches "@bob!".
		string patternName = @"(\@\w+[\S]+)";
		Regex rePatternName = new Regex (patternName, RegexOptions.IgnoreCase);

		// Any message containing @ takes this branch, even one starting with emoji:, so it is
		// shown as text.
		if (filterMes.Contains ("@")) {
			userText.text = filterMes;
			emoPanel.SetActive (false);
			foreach (Match findName in rePatternName.Matches(filterMes)) {
				string color = "<color=#7289daFF>" + findName.Value + "</color>";
				// Wraps each mention in a rich-text colour tag.
				string quoteFullText = userText.text.Replace (findName.Value, color);
				userText.text = quoteFullText;
				emoPanel.SetActive (false);
			}
		}
		else if (filterMes.StartsWith ("emoji:")) {
			string fetchEmojiID = filterMes.Replace ("emoji:", string.Empty);
			// Splits "page!number"; text without "!" leaves one piece, and index 1 then throws.
			string[] splitEmojiID = fetchEmojiID.Split ("!" [0]);
			string emojiType = splitEmojiID [0];
			string emojiNum = splitEmojiID [1];
			emoPanel.SetActive (true);
			string navigation = "emo/" + emojiType + "/0" + emojiNum ;
			emoImg.texture = Resources.Load (navigation) as Texture;
			// riceballs images are drawn 63 units square; every other page is drawn 175 units
			// square.
			if (emojiType == "riceballs") {
				emoImg.GetComponent<LayoutElement> ().preferredHeight = 63;
				emoImg.GetComponent<LayoutElement> ().preferredWidth = 63;
			} else {
				emoImg.GetComponent<LayoutElement> ().preferredHeight = 175;
				emoImg.GetComponent<LayoutElement> ().preferredWidth = 175;
			}
			// Emoji rows carry no text.
			userText.text = string.Empty;
		}
		else {
			emoPanel.SetActive (false);
			userText.text = filterMes;
		}


			// For Android and Mobile
			if (title == "normal_user") {
				// normal_user names take the colour for their rank, e.g. rank 2 uses
				// userRankColor[1]. A rank outside 1..length, or a title not listed here, keeps
				// whatever colour and star the previous row left on the reused template.
				for (int i = 0; i < userRankColor.Length; i++) {
					if (rank == (i + 1)) {
						usernameText.color = userRankColor [i];
					}
				}
				starPanel.SetActive (false);
			} else if (title == "admin") {
				usernameText.color = adminColor;
				starPanel.SetActive (false);
			} else if (title == "system") {
				usernameText.color = systemColor;
				starPanel.SetActive (false);
			} else if (title == "announcer") {
				usernameText.color = announcerColor;
				starPanel.SetActive (false);
			} else if (title == "partner") {
				// Partner rows show a white name and colour the star by rank instead.
				for (int i = 0; i < userRankColor.Length; i++) {
					if (rank == (i + 1)) {
						GameObject star = starPanel.transform.GetChild (0).gameObject;
						star.GetComponent<RawImage> ().color = userRankColor [i];
					}
				}
				usernameText.color = Color.white;
				starPanel.SetActive (true);
			}

		// The template's quote button is renamed to the sender.
		quoteName.name = username;
			usernameText.text = username;
			// Rows are numbered from 1; each clone is named line<n> so it can be found by name
			// later.
			chatLine++;
			GameObject clone = Instantiate (box);
			clone.transform.SetParent (target.transform);
			clone.transform.name = "line" + chatLine.ToString ();
			clone.GetComponent<RectTransform>().localScale = new Vector3 (1, 1, 1);
			clone.SetActive (true);
			chat.Add (chatLine.ToString ());
			// E.g. with totalChatLine 50, adding row 51 destroys line1 (51 − 50), keeping the
			// newest 50.
			if (chat.Count > totalChatLine) {
				chat.RemoveAt (0);
				int removeLine = chatLine - totalChatLine;
				Destroy (GameObject.Find ("line" + removeLine));
			}
			
		}

		private string JsonToString(string target , string s)
		{
			// Returns the second piece after splitting target on s; without a separator, index 1
			// throws.
			string[] result = System.Text.RegularExpressions.Regex.Split(target,s);

			return result[1];
		}
		
}
