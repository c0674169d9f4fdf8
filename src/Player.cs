/*
 * Names its GameObject after uid in Start; AdpomServer finds players by that name.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public string uid;
    public Vector2 position;

    private void Start() 
    {
        name = uid;    
    }
}
