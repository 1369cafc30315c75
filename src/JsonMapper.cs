/*
 * Thin wrapper over LitJson whose static constructor runs before any of its methods. The
 * constructor registers conversions so that float values are written as doubles, and JSON numbers
 * read as double or int can fill float and long members. The registrations are global to LitJson,
 * but direct LitJson calls made before this class is first used do not get them.
 */
using LitJson;

public class JsonMapper {

	// Register custom importer/exporter(s)
	static JsonMapper () {
		LitJson.JsonMapper.RegisterExporter<float> (delegate(float float_value, JsonWriter JsonWriter) {
			JsonWriter.Write (System.Convert.ToDouble (float_value));
		});
		LitJson.JsonMapper.RegisterImporter<double, float> (delegate(double double_value) {
			return System.Convert.ToSingle (double_value);
		});

		// To fix InvalidCastException for int of JSON
		LitJson.JsonMapper.RegisterImporter<int, long> (delegate(int int_value) {
			return System.Convert.ToInt64 (int_value);
		});
	}

	public static T ToObject<T>(string json) {
		return LitJson.JsonMapper.ToObject <T> (json);
	}

	public static JsonData ToObject(string json) {
		return LitJson.JsonMapper.ToObject (json);
	}

	public static string ToJson(object obj) {
		return LitJson.JsonMapper.ToJson (obj);
	}
}
