/*
 * Follows the player's x and y in LateUpdate, after movement. It sets z to the camera-minus-player
 * z offset measured in Start.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour
{
    public GameObject playerPosition;
    Vector3 offset ;

    private void Start()
    {
        offset = transform.position - playerPosition.transform.position ;
    }

    private void LateUpdate()
    {
        transform.position = new Vector3(playerPosition.transform.position.x,playerPosition.transform.position.y,offset.z);
    }
}
