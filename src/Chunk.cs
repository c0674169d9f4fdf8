/*
 * Square area for food spawning; FoodSettings raises foodInChunk, PlayerMove lowers it, and a wire
 * gizmo outlines the area.
 */
using UnityEngine;

public class Chunk : MonoBehaviour
{
    public Vector3 chunkSize;

    public int foodInChunk = 0;
   private void OnDrawGizmos()
   {
       Gizmos.color = Color.black;
       Gizmos.DrawWireCube(transform.position , chunkSize);
   }
    
}
