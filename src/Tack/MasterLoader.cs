using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>
/// Reads a master table: a JSON list of rows in a Resources file, fields by name, enums written by name.
/// </summary>
public static class MasterLoader
{
	static JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		Converters = { new JsonStringEnumConverter() },
	};

	public static List<T> load<T>(string path)
	{
		return JsonSerializer.Deserialize<List<T>>(Resources.Load<TextAsset>(path).text, options);
	}
}
