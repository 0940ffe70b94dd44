// Message types of Interface.DebugOutToConsole.
public class DebugLogType
{
	public const int Info = 0;
}
