// The kind of a floating battle label.
public enum MsgType
{
	Miss,
	Crit
}
