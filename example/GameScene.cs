/*
 * Builds the mini-game scene. It makes a socket and a room (AdpomServer) holding a prefab for
 * other players, then a local player steered by the joystick and followed by the camera.
 * FoodSettings then gets a food prefab and four chunks to spread food over.
 */
using SocketIO;
using UnityEngine;
using static AppScene;

/// <summary>
/// The mini-game's scene built in code: the socket, the room, the local player steered by the
/// joystick, the camera following it, and food spread over four chunks.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        SocketIOComponent socket = Obj("SocketIO").AddComponent<SocketIOComponent>();
        socket.url = Host.socketUrl;
        // The "player" object is a template. Engine.Prefab turns it into what the room spawns for
        // other players.
        GameObject other = Obj("player");
        other.AddComponent<SpriteRenderer>();
        AdpomServer room = Obj("AdpomServer").AddComponent<AdpomServer>();
        room.socketIO = socket;
        room.playerGameObj = Engine.Prefab(other).AddComponent<Player>();

        GameObject me = Obj("me");
        PlayerMove move = me.AddComponent<PlayerMove>();
        me.AddComponent<Rigidbody2D>();
        me.AddComponent<Collider2D>();
        me.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "blob" };
        GameObject view = Obj("camera");
        // The camera sits at z -10, behind the 2D plane at z 0.
        view.transform.position = new Vector3(0, 0, -10);
        move.cam = view.AddComponent<Camera>();
        view.AddComponent<CameraMove>().playerPosition = me;
        move.joystick = Obj("joystick").AddComponent<JoyStick>();
        // Drag positions are measured from this centre: with the stick's radius of 100, "drag 250
        // 150" gives full right input (1, 0).
        move.joystick.transform.position = new Vector3(150, 150);

        GameObject food = Obj("food");
        // The food template is tagged "Food" before it becomes the prefab.
        food.tag = "Food";
        food.AddComponent<SpriteRenderer>();
        food.AddComponent<Collider2D>();
        food.AddComponent<Food>();
        FoodSettings settings = Obj("FoodSettings").AddComponent<FoodSettings>();
        settings._foodPrefab = Engine.Prefab(food);
        settings.spawnFood = true;
        settings.totalChunkFood = 5;
        settings.foodColor = new[] { new Color(1f, 0.5f, 0.5f), new Color(0.5f, 1f, 0.5f), new Color(0.5f, 0.5f, 1f) };
        settings.foodShape = new[] { new Sprite { name = "circle" }, new Sprite { name = "star" } };
        // There are four chunks, centred at (±10, ±10), each with chunkSize 20 by 20.
        settings.chunk = new[] { Chunk("chunk0", -10, 10), Chunk("chunk1", 10, 10), Chunk("chunk2", -10, -10), Chunk("chunk3", 10, -10) };
    }

    static GameObject Chunk(string name, float x, float y)
    {
        GameObject chunk = Obj(name);
        chunk.transform.position = new Vector3(x, y);
        chunk.AddComponent<Chunk>().chunkSize = new Vector3(20, 20);
        return chunk;
    }
}
