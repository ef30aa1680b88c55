using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

/// <summary>
/// Saved values by key, one JSON file a key under Application.persistentDataPath/save, so they survive a restart.
/// Objects are written by their fields (public fields; properties are not saved), enums as numbers.
/// </summary>
public static class SaveWrapper
{
	static JsonSerializerOptions options = new JsonSerializerOptions
	{
		IncludeFields = true,
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { fieldsOnly } },
	};

	static void fieldsOnly(JsonTypeInfo info)
	{
		if (info.Kind != JsonTypeInfoKind.Object)
		{
			return;
		}
		for (int n = info.Properties.Count - 1; n >= 0; n--)
		{
			if (info.Properties[n].AttributeProvider is PropertyInfo)
			{
				info.Properties.RemoveAt(n);
			}
		}
	}

	static string folder()
	{
		return Path.Combine(Application.persistentDataPath, "save");
	}

	static string pathOf(string key)
	{
		return Path.Combine(folder(), key + ".json");
	}

	static void write<T>(string key, T value)
	{
		Directory.CreateDirectory(folder());
		File.WriteAllText(pathOf(key), JsonSerializer.Serialize(value, options));
	}

	static bool read<T>(string key, out T value)
	{
		string path = pathOf(key);
		if (!File.Exists(path))
		{
			value = default(T);
			return false;
		}
		value = JsonSerializer.Deserialize<T>(File.ReadAllText(path), options);
		return true;
	}

	public static void setData<T>(string key, T obj)
	{
		write(key, obj);
	}

	/// <summary>The saved object, or null when nothing is saved under the key.</summary>
	public static T getData<T>(string key) where T : class
	{
		T value;
		read(key, out value);
		return value;
	}

	public static void setList<T>(string key, List<T> list)
	{
		write(key, list);
	}

	/// <summary>The saved list, or an empty list when nothing is saved under the key.</summary>
	public static List<T> getList<T>(string key)
	{
		List<T> value;
		if (!read(key, out value) || value == null)
		{
			return new List<T>();
		}
		return value;
	}

	public static void setBool(string key, bool value)
	{
		write(key, value);
	}

	/// <summary>The saved flag; false when nothing is saved under the key.</summary>
	public static bool getBool(string key)
	{
		bool value;
		read(key, out value);
		return value;
	}

	public static void setString(string key, string value)
	{
		write(key, value);
	}

	/// <summary>The saved text, or null when nothing is saved under the key.</summary>
	public static string getString(string key)
	{
		string value;
		read(key, out value);
		return value;
	}

	public static void deleteKey(string key)
	{
		string path = pathOf(key);
		if (File.Exists(path))
		{
			File.Delete(path);
		}
	}

	/// <summary>Deletes every saved key.</summary>
	public static void deleteAll()
	{
		if (!Directory.Exists(folder()))
		{
			return;
		}
		foreach (var path in Directory.GetFiles(folder(), "*.json"))
		{
			File.Delete(path);
		}
	}
}
