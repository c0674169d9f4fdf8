using System.Collections.Concurrent;
using UnityEngine;
using Xunit;

public class GameTests : Stage
{
    /// <summary>
    /// x is the local player's starting x; its y is always 0.
    /// </summary>
    static void Game(float x = 0)
    {
        PlayerPrefs.SetInt("UID", 7);
        Host.Open(() =>
        {
            GameScene.Build();
            GameObject.Find("me").transform.position = new Vector3(x, 0);
        });
    }

    [Fact]
    public void OtherPlayersAppearMoveAndLeave()
    {
        ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
        SocketIOClient.SocketIO peer = Peer(heard);
        // PLAY is emitted before the game opens, yet player 9 is still expected to appear at
        // (3,4).
        Emit(peer, "PLAY", "uid", "9", "position", "3,4");
        Game();
        Until(() => GameObject.Find("9") != null);
        Assert.Equal(new Vector3(3, 4), GameObject.Find("9").transform.position);
        Until(() => heard.Any());
        // The only message the peer hears is the game announcing its own player 7 at the origin.
        Assert.Equal("[\"USER_CONNECTED\",{\"uid\":\"7\",\"position\":\"0,0,0\"}]", heard.Single());
        Emit(peer, "MOVE", "position", "5,6");
        Until(() => GameObject.Find("9").transform.position.x == 5);
        peer.DisconnectAsync().Wait();
        Until(() => GameObject.Find("9") == null);

        // A move that comes in the frame its player appears, before the player has its name.
        TextWriter console = Console.Error;
        StringWriter errors = new StringWriter();
        // Standard error is captured so that exceptions raised inside frames show up in the text;
        // it is restored before asserting.
        Console.SetError(errors);
        SocketIOClient.SocketIO late = Peer(heard);
        Emit(late, "PLAY", "uid", "10", "position", "1,1");
        Emit(late, "MOVE", "position", "2,2");
        Thread.Sleep(300);
        Until(() => GameObject.Find("10") != null);
        Console.SetError(console);
        Assert.DoesNotContain("Exception", errors.ToString());
    }

    [Fact]
    public void DragMovesThePlayerSendsItAndTheCameraFollows()
    {
        ConcurrentQueue<string> heard = new ConcurrentQueue<string>();
        SocketIOClient.SocketIO peer = Peer(heard);
        Emit(peer, "PLAY", "uid", "9", "position", "0,0");
        Game();
        Until(() => heard.Any());
        Do("drag 250 150", "wait 1");
        Vector3 me = GameObject.Find("me").transform.position;
        Assert.True(me.x > 1 && me.y == 0);
        Assert.Equal(new Vector3(me.x, me.y, -10), GameObject.Find("camera").transform.position);
        // The pattern needs an x starting with a digit from 1 to 9, so the last sent position has
        // x of at least 1 and y of 0.
        Until(() => heard.Count(m => m.Contains("MOVE")) > 40);
        Assert.Matches("^\\[\"MOVE\",{\"uid\":\"7\",\"position\":\"[1-9][0-9.]*,0\"}]$", heard.Last());
        Do("release");
        int sent;
        // Waits until a 300 ms pause passes with no new message, so moves still in flight from the
        // drag are counted before a further second of frames must send nothing.
        do
        {
            sent = heard.Count;
            Thread.Sleep(300);
        }
        while (heard.Count != sent);
        Do("wait 1");
        Thread.Sleep(300);
        Assert.Equal(sent, heard.Count);
    }

    [Fact]
    public void FoodSpawnsInItsChunkAndEatingGrowsThePlayerUntilItRespawns()
    {
        Game(50);
        FoodSettings settings = FoodSettings.instance;
        GameObject[] food = GameObject.FindGameObjectsWithTag("Food");
        foreach (GameObject chunk in settings.chunk)
        {
            Assert.Equal(5, chunk.GetComponent<Chunk>().foodInChunk);
            Assert.Equal(5, food.Count(f => Inside(f, chunk)));
        }
        GameObject meal = food.First(f => Inside(f, settings.chunk[1]));
        foreach (GameObject other in food)
        {
            // Every other piece moves to a corner at ±19 on each axis, away from the player at
            // (5,5), so the single step eats only meal.
            other.transform.position = new Vector3(other.transform.position.x > 0 ? 19 : -19, other.transform.position.y > 0 ? 19 : -19);
        }
        Transform me = GameObject.Find("me").transform;
        me.position = meal.transform.position = new Vector3(5, 5);
        Engine.Step();
        Assert.DoesNotContain(meal, GameObject.FindGameObjectsWithTag("Food"));
        // One meal grows the scale from 1 to 1.02 and the camera size to 5.1, compared to three
        // decimal places.
        Assert.Equal(new Vector3(1.02f, 1.02f, 1), me.localScale);
        Assert.Equal(5.1f, GameObject.Find("camera").GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(4, settings.chunk[1].GetComponent<Chunk>().foodInChunk);
        me.position = new Vector3(50, 50);
        Do("wait 0.3");
        Assert.Equal(5, settings.chunk[1].GetComponent<Chunk>().foodInChunk);
        Assert.Equal(5, GameObject.FindGameObjectsWithTag("Food").Count(f => Inside(f, settings.chunk[1])));
    }

    /// <summary>
    /// Bounds are inclusive: an offset of (10, -3) counts as inside, (10.5, 0) does not.
    /// </summary>
    static bool Inside(GameObject food, GameObject chunk)
    {
        Vector3 offset = food.transform.position - chunk.transform.position;
        return Math.Abs(offset.x) <= 10 && Math.Abs(offset.y) <= 10;
    }
}
