/*
 * Button handler that forwards this emoji's id to the chat room's SendEmoji.
 */
using UnityEngine;

    public class Emoji : MonoBehaviour
    {
    public string emojiId;

    public void SendEmoji()
        {
        ChatRoom.instance.SendEmoji(emojiId);
        }
    }
