/*
 * Stores string values by path and key in one JSON file. Every read parses the whole file, and
 * every write reads, changes and rewrites it while holding a lock. GetSdkRegistryKeyMonitor gives
 * PollingRegistryMonitor a reader of one key, so changes are found by polling the file.
 */
using ElviDex.Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace ElviDex.SDK.Util
{
	/// <summary>
	/// The SDK environment off Windows: the values the Windows registry would hold (refresh tokens per client,
	/// endpoints) are kept in a JSON file, {path: {key: value}}, by default "ElviDex/sdk.json" in the user's
	/// application data folder.
	/// </summary>
	public class SdkEnvironmentJsonConfigSingleton : ISdkEnvironment
	{
		private readonly string file;
		/// <summary>
		/// Reads and Update both take this lock, so a rewrite is never interleaved with another
		/// read-modify-write of this instance.
		/// </summary>
		private readonly object fileLock = new object();

		public SdkEnvironmentJsonConfigSingleton(string file = null)
		{
			this.file = file ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ElviDex", "sdk.json");
		}

		/// <summary>
		/// Only path/defaultKey is watched; other keys under the same path do not raise RegChanged.
		/// </summary>
		public IRegistryMonitor GetSdkRegistryKeyMonitor(string path, string defaultKey = "xxx")
		{
			return new PollingRegistryMonitor(() => GetSdkRegistryKeyValueAsString(path, defaultKey));
		}

		public bool SetSdkRegistryKeyValue(string path, string key, Object value)
		{
			return Update(values =>
			{
				// A null path is stored under the empty-string entry, the same entry Get and Clear
				// look up.
				if (!values.TryGetValue(path ?? "", out var keys))
					values[path ?? ""] = keys = new Dictionary<string, string>();
				// A null value is written as JSON null and read back as null, whereas the registry
				// store writes "".
				keys[key] = value?.ToString();
			});
		}

		public string GetSdkRegistryKeyValueAsString(string path, string key)
		{
			lock (fileLock)
			{
				// A missing path or key gives null. Read errors, such as bad JSON or IO failures,
				// are not caught here and reach the caller, unlike in Update.
				return Read().TryGetValue(path ?? "", out var keys) && keys.TryGetValue(key, out var value) ? value : null;
			}
		}

		public bool ClearSdkRegistryKeyValue(string path, string key)
		{
			return Update(values =>
			{
				if (values.TryGetValue(path ?? "", out var keys))
					keys.Remove(key);
			});
		}

		private Dictionary<string, Dictionary<string, string>> Read()
		{
			if (!File.Exists(file))
				return new Dictionary<string, Dictionary<string, string>>();
			// A file that holds only null deserializes to null and is treated as empty.
			return JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file))
				?? new Dictionary<string, Dictionary<string, string>>();
		}

		private bool Update(Action<Dictionary<string, Dictionary<string, string>>> change)
		{
			try
			{
				lock (fileLock)
				{
					var values = Read();
					change(values);
					// The folder is created before writing, so the first save works on a fresh
					// machine. A change is kept only if this whole block completes.
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
				}
				return true;
			}
			catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is JsonException)
			{
				// IO, access and JSON failures return false; any other exception still propagates.
				return false;
			}
		}
	}
}
