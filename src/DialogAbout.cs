/// <summary>
/// The menu's "about" dialog. The menu hands it the connection and itself when it opens it;
/// closing is the base dialog's.
/// </summary>
public class DialogAbout : Dialog
{
    public SignalRConnectionController socket;
    public UIController uiContriller;
}
