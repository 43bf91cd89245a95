/// <summary>
/// Actor numbers of the story: 0 is the player, 1 to 4 the heroes, up to ALL the named cast;
/// numbers from 1000 are extras.
/// </summary>
public enum PROJECT_HERO
{
	NONAME = 0,
	EUNHA,
	JAEON,
	WOOBIN,
	HEEJUN,
	ALL = 6,
}
