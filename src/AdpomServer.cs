/*
 * Keeps this client's scene in step with a Socket.IO server. One second after Start, it emits
 * USER_CONNECT and then a PLAY request at the origin. Each USER_CONNECTED event spawns a clone of
 * the Player template. Each MOVE event repositions the GameObject named after the event's uid, and
 * each USER_DISCONNECTED event destroys it. Outgoing moves go through OnCommandMove, which
 * PlayerMove calls through the static instance. Players are matched purely by GameObject name,
 * which Player.Start sets from its uid.
 */
using System.Collections;
using System.Collections.Generic;
using SocketIO;
using UnityEngine;

public class AdpomServer : MonoBehaviour
{
	/// <summary>
	/// Set in Awake to the most recently awoken component, so scripts like PlayerMove can reach the
	/// server without a reference.
	/// </summary>
	public static AdpomServer instance;
	public SocketIOComponent socketIO;
	/// <summary>
	/// Template for remote players; its position field is only the spawn point until the event's
	/// position overwrites it.
	/// </summary>
	public Player playerGameObj;
	private void Awake()
	{
		instance = this;
	}
	private void Start()
	{
		socketIO.On("USER_CONNECTED", OnUserConnected);
		socketIO.On("PLAY",onUserPlay);
		socketIO.On("MOVE",onUserMove);
		socketIO.On("USER_DISCONNECTED",OnUserDisconnected);

		StartCoroutine("CalltoServer");
	}

	public void OnCommandMove(Vector2 vec2)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		Vector2 convertData = new Vector2(vec2.x,vec2.y);
		// Sent as "x,y" text, e.g. (1.5, -2) becomes "1.5,-2", the same form JsonToVecter3 parses
		// on receipt.
		data["position"] = convertData.x + "," + convertData.y ;
		
		socketIO.Emit("MOVE",new JSONObject(data));
	}

	IEnumerator CalltoServer()
	{
		// The wait comes first, then USER_CONNECT and PLAY are emitted in that order.
		yield return new WaitForSeconds(1);
		socketIO.Emit("USER_CONNECT");
		JoinRoom();
	}
		private void JoinRoom()
		{
			Dictionary<string,string> data = new Dictionary<string,string>();
			data["uid"] = PlayerPrefs.GetInt("UID").ToString();
			data["position"] = "0" + "," + "0" + "," + "0";
			socketIO.Emit("PLAY",new JSONObject(data));
		}

		private void onUserPlay(SocketIOEvent obj)
		{

		}

		private void OnUserDisconnected(SocketIOEvent obj)
		{
			// The uid arrives quoted; the text between the first two quotes must equal a spawned
			// player's GameObject name.
			Destroy(GameObject.Find(JsonToString(obj.data.GetField("uid").ToString(),"\"")));
		}
		
		private void onUserMove(SocketIOEvent obj)
		{

			GameObject find =  GameObject.Find(JsonToString(obj.data.GetField("uid").ToString(),"\""));
			// A player not on screen yet, or gone already, has nothing to move.
			if (find != null) {
				find.transform.position =  JsonToVecter3(JsonToString(obj.data.GetField("position").ToString(),"\""));
			}

		}


		private string JsonToString(string target , string s)
		{
			// Returns the second piece after splitting, e.g. "\"42\"" split on a quote gives "",
			// "42", "" and yields 42. Input without the separator has only one piece, so index 1
			// throws.
			string[] result = System.Text.RegularExpressions.Regex.Split(target,s);
			return result[1];
		}
		private Vector2 JsonToVecter3(string target)
		{
			Vector2 position ;
			// Reads only the first two components, so "0,0,0" still gives (0, 0). Non-numeric text
			// makes float.Parse throw.
			string[] xyz = System.Text.RegularExpressions.Regex.Split(target,",");
			position = new Vector2(float.Parse(xyz[0]),float.Parse(xyz[1]));

			return position;

		}
   

   private void OnUserConnected(SocketIOEvent obj)
   {
	   Debug.Log("all user born on this client");
	   // The uid is assigned in the same frame as Instantiate, before the clone's Start runs, so
	   // Player.Start names the object after it.
	   GameObject player =  Instantiate(playerGameObj.gameObject,playerGameObj.position,Quaternion.identity) as GameObject;
	   Player playerObj = player.GetComponent<Player>();

	   player.transform.position =JsonToVecter3(JsonToString(obj.data.GetField("position").ToString(),"\""));
	   playerObj.uid = JsonToString(obj.data.GetField("uid").ToString(),"\"");
   }

}
