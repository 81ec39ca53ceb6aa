// Stand-in for I2 Localization: no translations here, a term reads as itself.
namespace I2.Loc
{
	public static class ScriptLocalization
	{
		public static string Get(string term) { return term; }
	}
}
