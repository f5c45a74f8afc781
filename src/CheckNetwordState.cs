/*
 * Keeps one network status panel alive across scenes and drives it from two signals: whether the
 * SignalR socket is connected, and the round trip of a repeating ping. Start registers the first
 * instance and starts pinging, while a later copy destroys itself and its own connection object.
 * Update shows or hides the panel and its Disconnected and LowSpeed views. The reconnect button
 * destroys the scene objects and loads SignUp.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CheckNetwordState : MonoBehaviour
{

    public GameObject panel;
    public GameObject Connecting;
    public GameObject Reconneting;
    public GameObject Disconnected;
    public GameObject LowSpeed;
    public GameObject Disconnected2;
    public bool isInSignInScene = true;
    public SignalRConnectionController SignalRConnection;
    public float MaxPingLatency = 5;
    public GameObject BattleBackGround;
    public Button ReconnectButton;
    public static CheckNetwordState instance;


    const float pingTime = 1f;
    float lastPongTime;
    int pingId;
    public float lastPing;
    bool lastIsConnect;
    float firstConnectTime;

	void Start ()
	{
        if (instance == null)
        {
            ReconnectButton.onClick.AddListener(ReconnectButton_Click);

            DontDestroyOnLoad(gameObject);
            SignalRConnection.getPong += getPong;

            lastPongTime = Time.time;
            Invoke("Ping",pingTime);
            instance = this;
        }
	    else
	    {
            Destroy(SignalRConnection.gameObject);
	        Destroy(gameObject);
	    }
	}

    void ReconnectButton_Click()
    {
        DestroyAllObjects();
        Application.LoadLevel("SignUp");
    }

    public void DestroyAllObjects()
    {
        // Every object FindObjectsOfType returns is destroyed, this one included, except those
        // named [dotween] or tapsellmanager, compared trimmed and lower-cased.
        var arr = FindObjectsOfType<GameObject>();
        for (int i = arr.Length - 1; i >= 0; i--)
        {
            if (arr[i].name.Trim().ToLower() != "[dotween]" && arr[i].name.Trim().ToLower() != "tapsellmanager")
            {
                Destroy(arr[i]);

            }
        }

    }
    /// <summary>
    /// lastPong time actually holds when the ping was sent, so lastPing is the round trip. Only the
    /// pong of the last ping sent counts: a late one, answering a ping that the latency check has
    /// re-sent since, is dropped. The next ping waits pingTime (1 s), keeping one ping in flight.
    /// </summary>
    void getPong(int id)
    {
        if (id != pingId)
            return;

        lastPing = Time.time - lastPongTime;
        Invoke("Ping", pingTime);

    }

    void Ping()
    {
        // Pre-increment makes the first id 1, and each new ping retires the previous id in
        // getPong.
        SignalRConnection.SendPing(++pingId);
        lastPongTime = Time.time;

    }

    // Update is called once per frame
    void Update ()
    {
  
        bool isConnect = true;
        if (SignalRConnection == null)
        {
            Debug.Log("SignalRConnection is null");
            return;
        }
        if (SignalRConnection.socket == null)
        {
            return;
        }
	    // On each change from disconnected to connected, firstConnectTime restarts the 7 s grace
	    // period used below.
	    if (SignalRConnection.socket.IsConnected == isConnect)
	    {
            if (!lastIsConnect)
            {
                firstConnectTime = Time.time;
            }
            lastIsConnect = true;

            if (lastPing < MaxPingLatency)
            {
                if (panel.active)
                {
                panel.active = false;
                }
            }
            if (Disconnected.active)
            {
                Disconnected.active = false;
            }
	        
        }
        else
        {
            // The Disconnected view appears only 7 s after the last connection. firstConnectTime
            // starts at 0, so before any connection it shows 7 s into the game.
            if (firstConnectTime + 7 < Time.time)
            {
                if (!panel.active)
                {
                    panel.active = true;
                }
                if (Connecting.active)
                {
                    Connecting.active = false;
                }
                if (Reconneting.active)
                {
                    Reconneting.active = false;
                }
                if (!Disconnected.active)
                {
                    Disconnected.active = true;
                }
            }
        }

        // If no pong has come within MaxPingLatency (5 s by default), the wait so far counts as
        // the latency and a fresh ping goes out, so a lost pong cannot stall the loop.
        if (Time.time - lastPongTime > MaxPingLatency)
        {
            lastPing = Time.time - lastPongTime;
            Ping();
        }
        if (lastPing > MaxPingLatency)
        {
            if (!LowSpeed.active)
            {
                LowSpeed.active = true;
                if (!panel.active)
                {
                    panel.active = true;
                }
            }

        }
        // A lastPing exactly equal to MaxPingLatency leaves LowSpeed as it is.
        if (lastPing < MaxPingLatency)
        {
            if (LowSpeed.active)
            {
                LowSpeed.active = false;
            }
        }

	}
}
