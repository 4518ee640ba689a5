/// <summary>
/// The languages Language can load; each name picks its text file and font.
/// </summary>
public enum LanguageCode
{
	EN,
	PT_BR,
	ES,
	FR,
	DE,
	ZH_CN,
	KO,
	JA,
	RU
}
