// The four sciences.
public enum ScienceType
{
	Battle,
	General,
	Heroes,
	Stats
}
