// The interface languages by their code (MainController.CurrentLanguage), in the order of the country codes
// RU, GB, DE, FR, ES, KR, CN, JP, IT, UA, PT, PL, NL, IQ (ClanSearchWindow).
public enum LangNumbers
{
	Russian = 1,
	English = 2,
	German = 3,
	French = 4,
	Spanish = 5,
	Korean = 6,
	Chinese = 7,
	Japanese = 8,
	Italian = 9,
	Ukrainian = 10,
	Portuguese = 11,
	Polish = 12,
	Dutch = 13,
	Arabic = 14
}
