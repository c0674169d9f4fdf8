/*
 * Fills each chunk with food. When spawnFood is set, Start places totalChunkFood pieces in every
 * chunk at once, then tops chunks up every 0.2 seconds after a one-second delay. Each piece gets a
 * random colour, sprite, scale from 2 to 4, and point inside its chunk's square. Chunk.foodInChunk
 * is the shared count: this class raises it per piece, PlayerMove lowers it when food is eaten,
 * and SpawnFood adds only to chunks below the cap.
 */
using UnityEngine;

public class FoodSettings : MonoBehaviour
{
    public static FoodSettings instance;
    public GameObject _foodPrefab;
    public Vector2 foodPosition;
    public GameObject foodClone;

    /// <summary>
    /// Each element needs a Chunk component; the order matters because PlayerMove lowers chunk[0]
    /// to chunk[3] by quadrant.
    /// </summary>
    public GameObject[] chunk;
    public int totalFood;
    public Color[] foodColor;
    public Sprite[] foodShape;

    public int totalChunkFood;
    /// <summary>
    /// When false, Start spawns nothing.
    /// </summary>
    public bool spawnFood = false;
    private void Awake() 
    {
        instance = this;    
    }
    private void Start() 
    {
        if(spawnFood)
        {
           // Scheduled first, but the first repeat comes a second later, after InsSpawnFood has
           // already filled every chunk.
           InvokeRepeating("SpawnFood",1,0.2f);
           InsSpawnFood();
        } 
    }

    private void InsSpawnFood()
    {
        for(int i = 0 ; i < chunk.Length ; i++)//chunk count
        {
             for(int j =0 ; j < totalChunkFood;j++)
             {
                    chunk[i].GetComponent<Chunk>().foodInChunk++;

                     // Integer Range excludes the upper bound, so the index is valid for any
                     // non-empty array; an empty array yields 0, which has no element to read.
                     int colorIndex = UnityEngine.Random.Range(0,foodColor.Length);//SetColor
                     int shapeIndex = UnityEngine.Random.Range(0,foodShape.Length);//SetShape
                     // Float Range includes both ends, so the scale is between 2 and 4.
                     float size = UnityEngine.Random.Range(2f,4f);
                     //Chunk pos
                        float halfChunk = chunk[i].GetComponent<Chunk>().chunkSize.x / 2;
                     
                       // Only chunkSize.x is used, for both axes, so the area is square; e.g. a
                       // chunk at (10, 10) of width 20 gives x and y in 0..20.
                       float fx1 = chunk[i].transform.position.x - halfChunk;
                       float fy1 = chunk[i].transform.position.y - halfChunk;

                       float fx2 = chunk[i].transform.position.x + halfChunk;
                       float fy2 = chunk[i].transform.position.y + halfChunk;

                       foodPosition = new Vector2(UnityEngine.Random.Range(fx1,fx2),UnityEngine.Random.Range(fy1,fy2));
                       //end Chunk pos
                     foodClone= Instantiate(_foodPrefab,foodPosition,transform.rotation)as GameObject;
                       foodClone.GetComponent<SpriteRenderer>().color = foodColor[colorIndex];
                       foodClone.GetComponent<SpriteRenderer>().sprite = foodShape[shapeIndex];
                       // The same scale is applied on all three axes.
                       foodClone.transform.localScale = new Vector3(size,size,size);
             }
        }
    }

    private void SpawnFood()
    {
        for(int i = 0 ; i < chunk.Length ; i++)//chunk count
        {
             // Adds at most one piece per chunk per call, so a chunk 5 short of the cap refills
             // over five calls, one second.
             if(chunk[i].GetComponent<Chunk>().foodInChunk < totalChunkFood)
             {
                     chunk[i].GetComponent<Chunk>().foodInChunk++;

                     int colorIndex = UnityEngine.Random.Range(0,foodColor.Length);//SetColor
                     int shapeIndex = UnityEngine.Random.Range(0,foodShape.Length);//SetShape
                     float size = UnityEngine.Random.Range(2f,4f);
                     //Chunk pos
                        float halfChunk = chunk[i].GetComponent<Chunk>().chunkSize.x / 2;
                     
                       float fx1 = chunk[i].transform.position.x - halfChunk;
                       float fy1 = chunk[i].transform.position.y - halfChunk;

                       float fx2 = chunk[i].transform.position.x + halfChunk;
                       float fy2 = chunk[i].transform.position.y + halfChunk;

                       foodPosition = new Vector2(UnityEngine.Random.Range(fx1,fx2),UnityEngine.Random.Range(fy1,fy2));
                       //end Chunk pos
                     foodClone= Instantiate(_foodPrefab,foodPosition,transform.rotation)as GameObject;
                       foodClone.GetComponent<SpriteRenderer>().color = foodColor[colorIndex];
                       foodClone.GetComponent<SpriteRenderer>().sprite = foodShape[shapeIndex];
                       foodClone.transform.localScale = new Vector3(size,size,size);
             }
        }
    }

}
