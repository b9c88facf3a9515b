// A plain stand-in for the online leaderboard server: the players are kept in memory on this
// object, and the connection is always up. There is no network.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NetworkController : MonoBehaviour
{
    public static NetworkController instance;

    public Dictionary<string, TopPlayer> players = new Dictionary<string, TopPlayer>();

    void Awake()
    {
        if (instance == null) instance = this;
    }

    public void CheckConnection()
    {
        GameController.instance.checkConnection = true;
        GameController.instance.ConnectionChecked = true;
    }

    public void AddTop(string id)
    {
        players[id] = new TopPlayer { name = PlayerPrefs.GetString(GameController.PLAYERNAME) };
    }

    public void UpdatePlayer()
    {
        players[GameController.instance.PlayerID] = new TopPlayer { name = PlayerPrefs.GetString(GameController.PLAYERNAME), cups = GameController.instance.d_cups };
    }

    public void GetTop()
    {
        foreach (TopPlayer player in players.Values.OrderByDescending(p => p.cups))
        {
            Debug.Log(player.name + ": " + player.cups + " cups");
        }
    }
}

public class TopPlayer
{
    public string name;
    public int cups;
}
