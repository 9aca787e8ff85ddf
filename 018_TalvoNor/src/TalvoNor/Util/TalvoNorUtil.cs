using ElviDex.Newtonsoft.Json;
using ElviDex.Newtonsoft.Json.Linq;
using ElviDex.Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Security.Cryptography;



#if NET5_0_OR_GREATER
using Microsoft.Win32;
#endif

namespace ElviDex.SDK.Util
{
	public interface IRegistryMonitor : IDisposable
	{
		event EventHandler RegChanged;
		event ErrorEventHandler Error;

		bool IsMonitoring { get; }

		void Start();
		void Stop();
	}

	public interface ISdkEnvironment
	{
		IRegistryMonitor GetSdkRegistryKeyMonitor(string path, string defaultKey = "xxx");
		bool SetSdkRegistryKeyValue(string path, string key, Object value);
		string GetSdkRegistryKeyValueAsString(string path, string key);
		bool ClearSdkRegistryKeyValue(string path, string key);
	}

	public interface IIpBlacklistUtil
	{
		bool IsIpHostBlacklisted(IPHostEntry hostEntry);
		bool IsIpAddressBlacklisted(IPAddress address);
		void LoadBlacklist();
	}

	[Flags]
	internal enum RegChangeNotifyFilter
	{
		Key = 1,
		Attribute = 2,
		Value = 4,
		Security = 8
	}
}
