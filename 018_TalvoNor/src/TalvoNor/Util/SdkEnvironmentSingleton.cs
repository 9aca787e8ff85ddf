/*
 * Stores SDK values as strings under the current user's registry root key. PollingRegistryMonitor
 * wraps a reader of one value, checks it every second on a timer, and raises RegChanged when the
 * value changes or Error when the read fails.
 */
using Microsoft.Win32;
using System;

namespace ElviDex.SDK.Util
{
	/// <summary>
	/// The SDK environment on Windows: values are kept in the registry under HKEY_CURRENT_USER\Software\ElviDex\SDK\{path}.
	/// </summary>
	public class SdkEnvironmentSingleton : ISdkEnvironment
	{
		private const string ROOT = @"Software\ElviDex\SDK";

		/// <summary>
		/// A null or empty path maps to the root. For example, "Tokens" gives
		/// Software\ElviDex\SDK\Tokens.
		/// </summary>
		private static string KeyPath(string path) => string.IsNullOrEmpty(path) ? ROOT : ROOT + @"\" + path;

		public IRegistryMonitor GetSdkRegistryKeyMonitor(string path, string defaultKey = "xxx")
		{
			return new PollingRegistryMonitor(() => GetSdkRegistryKeyValueAsString(path, defaultKey));
		}

		public bool SetSdkRegistryKeyValue(string path, string key, Object value)
		{
			using (var regKey = Registry.CurrentUser.CreateSubKey(KeyPath(path)))
			{
				if (regKey == null)
					return false;
				// Null is stored as "", so a later read returns "" and not null.
				regKey.SetValue(key, value?.ToString() ?? "");
				return true;
			}
		}

		public string GetSdkRegistryKeyValueAsString(string path, string key)
		{
			using (var regKey = Registry.CurrentUser.OpenSubKey(KeyPath(path)))
			{
				// A missing key or a missing value gives null.
				return regKey?.GetValue(key)?.ToString();
			}
		}

		public bool ClearSdkRegistryKeyValue(string path, string key)
		{
			using (var regKey = Registry.CurrentUser.OpenSubKey(KeyPath(path), true))
			{
				if (regKey == null)
					return false;
				// Passing false makes an absent value no error, so the call returns true whenever
				// the key exists.
				regKey.DeleteValue(key, false);
				return true;
			}
		}
	}

	/// <summary>
	/// Watches one value of the SDK environment and raises <see cref="RegChanged"/> when it changes.
	/// </summary>
	internal class PollingRegistryMonitor : IRegistryMonitor
	{
		private readonly Func<string> read;
		private System.Threading.Timer timer;
		private string lastValue;

		public PollingRegistryMonitor(Func<string> read)
		{
			this.read = read;
		}

		public event EventHandler RegChanged;
		public event System.IO.ErrorEventHandler Error;

		public bool IsMonitoring => timer != null;

		public void Start()
		{
			// A second Start keeps the running timer and its baseline.
			if (timer != null)
				return;
			// Reading the baseline here means RegChanged fires only for a change that happens
			// after Start.
			lastValue = read();
			// The first poll runs after 1000 ms and then every 1000 ms on thread-pool threads, so
			// handlers run off the caller's thread.
			timer = new System.Threading.Timer(_ => Poll(), null, 1000, 1000);
		}

		public void Stop()
		{
			timer?.Dispose();
			timer = null;
		}

		public void Dispose() => Stop();

		private void Poll()
		{
			try
			{
				var value = read();
				// Strings are compared by ordinal equality, and a change from null to a value, or
				// back, counts as a change.
				if (value == lastValue)
					return;
				lastValue = value;
				RegChanged?.Invoke(this, EventArgs.Empty);
			}
			catch (Exception ex)
			{
				// Read failures are reported through Error instead of being thrown on the timer
				// thread. lastValue stays as it was, so the next poll compares again.
				Error?.Invoke(this, new System.IO.ErrorEventArgs(ex));
			}
		}
	}
}
