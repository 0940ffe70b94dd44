// Codes of the message windows (WarningWindow.Code) for Interface.ShowMessageWindow
public class MessageType
{
	// a plain text message
	public const int Info = 1;
	public const int OK = 1;
}
