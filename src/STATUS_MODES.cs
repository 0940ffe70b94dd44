// Interface status modes (Interface.SetStatusMode): the main (arena) mode.
public static class STATUS_MODES
{
	public const int STATUS_ARENA = 0;
}
