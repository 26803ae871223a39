using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace DALTALIX
{
	/// <summary>
	/// Builds the identity hash of a device row from its values, and compares column values.
	/// </summary>
	public static class SHA256Hash
	{
		/// <summary>
		/// Hashes the values in order as UTF-16 text, each written with the invariant culture and
		/// ended by a NUL, so ("ab", "c") and ("a", "bc") differ. A null value counts as empty.
		/// The result is the hash as 64 upper-case hex digits.
		/// </summary>
		public static string Create(object[] values)
		{
			StringBuilder text = new StringBuilder();
			foreach (object value in values)
			{
				text.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
				text.Append('\0');
			}
			byte[] hash;
			using (SHA256 sha256 = new SHA256Managed())
			{
				hash = sha256.ComputeHash(Encoding.Unicode.GetBytes(text.ToString()));
			}
			StringBuilder result = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
			{
				result.Append(b.ToString("X2", CultureInfo.InvariantCulture));
			}
			return result.ToString();
		}

		/// <summary>
		/// Ordinal, case-sensitive comparison in which null and the empty string are equal.
		/// </summary>
		public static bool Equals(string value1, string value2)
		{
			return string.Equals(value1 ?? string.Empty, value2 ?? string.Empty, StringComparison.Ordinal);
		}
	}
}
