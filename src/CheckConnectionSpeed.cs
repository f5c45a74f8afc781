using UnityEngine;
using UnityEngine.UI;

public class CheckConnectionSpeed : MonoBehaviour
{
    private float timerStart;
    public Text textBox;
    private bool isCalculating;
    SignalRConnectionController signalRConnection;
    // Use this for initialization
    void Start ()
	{
	    signalRConnection = GameObject.Find("SignalRConnection").GetComponent<SignalRConnectionController>();

        // CheckNetwordState also listens to getPong on its connection, so both add themselves.
        signalRConnection.getPong += getPong;

        gameObject.GetComponent<Button>().onClick.AddListener(() =>
        {
            timerStart = Time.time;
            isCalculating = true;
            signalRConnection.SendPing(0);
        });
    }

    void getPong(int i)
    {
        // CheckNetwordState's pings carry numbers from 1; this one's carries 0.
        if (i == 0)
            isCalculating = false;
    }

    void OnDestroy()
    {
        if (signalRConnection != null)
            signalRConnection.getPong -= getPong;
    }
	// Update is called once per frame
	void Update ()
	{
	    if (isCalculating)
	    {
	        // Shows the seconds since the click until the pong arrives, then keeps the last value.
	        textBox.text = (Time.time - timerStart).ToString();
	    }
	}
}
