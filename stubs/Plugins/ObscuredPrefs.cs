// Stand-in for the Anti-Cheat Toolkit's ObscuredPrefs: ints kept in PlayerPrefs, each value obscured by its key.
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		static string cryptoKey = "";

		public static void SetNewCryptoKey(string newKey) { cryptoKey = newKey; }

		static int Mask(string key)
		{
			int h = 17;
			string s = cryptoKey + key;
			for (int i = 0; i < s.Length; i++) h = h * 31 + s[i];
			return h;
		}

		public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value ^ Mask(key)); }

		public static int GetInt(string key) { return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) ^ Mask(key) : 0; }

		public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	}
}
