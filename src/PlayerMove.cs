/*
 * Drives the local player. Each physics step reads the joystick, limits it to length 1, and pushes
 * the Rigidbody2D by it times moveSpeed. While the stick is moved, it sends the position through
 * AdpomServer. Touching Food grows the player and the camera view and lowers the food count of the
 * chunk for the player's quadrant.
 */
using UnityEngine;

public class PlayerMove : MonoBehaviour
{
    public JoyStick joystick ;
    private Rigidbody2D rigibody;
    /// <summary>
    /// Quadrant number 1 to 4, updated only when food is eaten.
    /// </summary>
    public int chunkPosition ;

    public Camera cam;
    public float moveSpeed = 5f;
    public float drag = 0.5f;
    public Vector2 MoveVector { get; set; }
   
   private void Start()
   {
       rigibody = GetComponent<Rigidbody2D>();
       rigibody.drag = drag;
   }

   private void FixedUpdate() 
   {
       MoveVector = PoolInput();
       Move();
       UpdatePosition();
   }

   private void UpdatePosition()
   {
       if(joystick.isMove)
       {
           // Sent on every physics step while the stick is held, not only when the position
           // changes.
           AdpomServer.instance.OnCommandMove(transform.position);
       }
   }

   private void OnTriggerStay2D(Collider2D other) {
       if (other.gameObject.tag == "Food")
			{
				// Each piece adds 0.02 to the x and y scale and 0.1 to the camera's orthographic
				// size.
				transform.localScale += new Vector3(0.02f, 0.02f);
				Destroy(other.gameObject);

				cam.orthographicSize += 0.1f;

				// Quadrants map to chunks as follows: x>0,y>0 to index 1; x<0,y>0 to 0; x>0,y<0 to
				// 3; x<0,y<0 to 2. A position with x or y exactly 0 matches none, and no count is
				// lowered.
				if (transform.position.x > 0)
				{
					if (transform.position.y > 0)
					{
						chunkPosition = 2;
						FoodSettings.instance.chunk[1].GetComponent<Chunk>().foodInChunk--;
					}
				}

				if (transform.position.x < 0)// chunk header 01 ==========
				{
					if (transform.position.y > 0)
					{
						chunkPosition = 1;
						FoodSettings.instance.chunk[0].GetComponent<Chunk>().foodInChunk--;
					}
				}

				if (transform.position.x > 0)// chunk header 04 ==========
				{
					if (transform.position.y < 0)
					{
						chunkPosition = 4;
						FoodSettings.instance.chunk[3].GetComponent<Chunk>().foodInChunk--;
					}
				}

				if (transform.position.x < 0)// chunk header 03 ==========
				{
					if (transform.position.y < 0)
					{
						chunkPosition = 3;
						FoodSettings.instance.chunk[2].GetComponent<Chunk>().foodInChunk--;
					}
				}
			}
   }

   private void Move()
   {
       rigibody.AddForce(MoveVector * moveSpeed);
   }

   private Vector2 PoolInput()
	{
		Vector2 vec = Vector2.zero;
		vec.x = joystick.Horizontal();
		vec.y = joystick.Vertical();

		// E.g. input (1, 1) has length about 1.41 and becomes about (0.71, 0.71), so diagonal
		// input pushes no harder than straight input.
		if (vec.magnitude > 1.0f)
		{
			vec.Normalize();
		}

		return vec;
	}
}
