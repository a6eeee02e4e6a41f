using System;
using Microsoft.Win32;

namespace FindInFiles
{
	/// <summary>
	/// Per-user settings kept in the registry under HKEY_CURRENT_USER\Software\[Product].
	/// A section is a key path below that (nested with "\"), a key is a value name in it.
	/// </summary>
	static class Settings
	{
		static readonly string Root = "Software\\" + Program.Product;

		static RegistryKey OpenSection(string section, bool write)
		{
			string path = Root + "\\" + section;
			return write ? Registry.CurrentUser.CreateSubKey(path) : Registry.CurrentUser.OpenSubKey(path);
		}

		static object ReadValue(string section, string key)
		{
			using (RegistryKey rk = OpenSection(section, false))
				return rk == null ? null : rk.GetValue(key);
		}

		static void WriteValue(string section, string key, object value, RegistryValueKind kind)
		{
			using (RegistryKey rk = OpenSection(section, true))
				rk.SetValue(key, value, kind);
		}

		public static bool ReadString(out string value, string section, string key, string defaultValue)
		{
			string stored = ReadValue(section, key) as string;
			value = stored ?? defaultValue;
			return stored != null;
		}

		public static bool ReadInt(out int value, string section, string key, int defaultValue)
		{
			object stored = ReadValue(section, key);
			value = stored is int ? (int)stored : defaultValue;
			return stored is int;
		}

		public static bool ReadBool(out bool value, string section, string key, bool defaultValue)
		{
			int stored;
			bool found = ReadInt(out stored, section, key, defaultValue ? 1 : 0);
			value = stored != 0;
			return found;
		}

		public static void WriteString(string section, string key, string value)
		{
			WriteValue(section, key, value, RegistryValueKind.String);
		}

		public static void WriteInt(string section, string key, int value)
		{
			WriteValue(section, key, value, RegistryValueKind.DWord);
		}

		public static void WriteBool(string section, string key, bool value)
		{
			WriteInt(section, key, value ? 1 : 0);
		}

		/// <summary>
		/// Reads an ordered list of strings kept under one key
		/// </summary>
		public static bool GetStrings(out string[] values, string section, string key)
		{
			values = ReadValue(section, key) as string[];
			return values != null;
		}

		/// <summary>
		/// Appends a string to the list kept under one key
		/// </summary>
		public static void AddString(string section, string key, string value)
		{
			string[] values;
			if (!GetStrings(out values, section, key)) values = new string[0];

			string[] added = new string[values.Length + 1];
			values.CopyTo(added, 0);
			added[values.Length] = value;
			WriteValue(section, key, added, RegistryValueKind.MultiString);
		}

		public static void DeleteKey(string section, string key)
		{
			using (RegistryKey rk = OpenSection(section, true))
				rk.DeleteValue(key, false);
		}

		public static void DeleteSection(string section)
		{
			Registry.CurrentUser.DeleteSubKeyTree(Root + "\\" + section, false);
		}

		/// <summary>
		/// Names of the sections right below a section, in order
		/// </summary>
		public static bool GetKeyNames(out string[] names, string section)
		{
			using (RegistryKey rk = OpenSection(section, false))
				names = rk == null ? new string[0] : rk.GetSubKeyNames();

			// The registry lists sub-keys in name order on Windows but not under Mono
			Array.Sort(names, StringComparer.OrdinalIgnoreCase);
			return names.Length > 0;
		}
	}
}
