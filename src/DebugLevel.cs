// Message levels of Interface.DebugOutToConsole
public class DebugLevel
{
	public const int Errors = 1;
}
