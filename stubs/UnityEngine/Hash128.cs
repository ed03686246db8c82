// Stand-in for the Unity engine: a 128-bit hash, shown and parsed as 32 hex digits.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Holds the hash as two ulongs and prints each as 16 hex digits; Parse pads short input with
	/// zeros, and a half that fails to parse becomes zero.
	/// </summary>
	public struct Hash128 : IEquatable<Hash128>
	{
		ulong u64_0;
		ulong u64_1;

		public Hash128(ulong u64_0, ulong u64_1)
		{
			this.u64_0 = u64_0;
			this.u64_1 = u64_1;
		}

		public bool isValid { get { return u64_0 != 0 || u64_1 != 0; } }

		public static Hash128 Parse(string hashString)
		{
			string s = (hashString ?? "").PadRight(32, '0');
			ulong a;
			ulong b;
			ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out a);
			ulong.TryParse(s.Substring(16, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out b);
			return new Hash128(a, b);
		}

		public static bool operator ==(Hash128 a, Hash128 b) { return a.Equals(b); }
		public static bool operator !=(Hash128 a, Hash128 b) { return !a.Equals(b); }

		public bool Equals(Hash128 other) { return u64_0 == other.u64_0 && u64_1 == other.u64_1; }
		public override bool Equals(object obj) { return obj is Hash128 h && Equals(h); }
		public override int GetHashCode() { return HashCode.Combine(u64_0, u64_1); }
		public override string ToString() { return u64_0.ToString("x16") + u64_1.ToString("x16"); }
	}
}
