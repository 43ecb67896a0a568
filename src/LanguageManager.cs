/// <summary>
/// The game ships in one language, English, whose texts are the keys themselves.
/// </summary>
public class LanguageManager
{
	public	static	string	Get(string key)
	{
		return key;
	}
}
