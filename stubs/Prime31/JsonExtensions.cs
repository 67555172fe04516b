// Stand-in for Prime31's JsonExtensions: JSON text to Dictionary<string,object>/List<object>/long/double/string/bool/null (the conversion is Facebook.MiniJSON's).
namespace Prime31
{
	public static class JsonExtensions
	{
		public static object dictionaryFromJson(this string json)
		{
			return Facebook.MiniJSON.Json.Deserialize(json);
		}
	}
}
