// Stands in for the Anti-Cheat Toolkit by CodeStage (CodeStage.AntiCheat.ObscuredTypes): values kept in memory
// XOR-ed with a random key, converted implicitly to and from the plain type.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	static class CryptoKey
	{
		public static int Next()
		{
			return System.Random.Shared.Next(int.MinValue, int.MaxValue);
		}
	}

	[Serializable]
	public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
	{
		/// <summary>
		/// The Anti-Cheat Toolkit's obscured types also keep a decoy plain copy and report a
		/// mismatch to ObscuredCheatingDetector. This stub keeps only the key and the XOR-ed value,
		/// so no cheating is ever reported.
		/// </summary>
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredInt(int value)
		{
			currentCryptoKey = CryptoKey.Next();
			hiddenValue = value ^ currentCryptoKey;
		}

		public int GetDecrypted()
		{
			return hiddenValue ^ currentCryptoKey;
		}

		public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
		public static implicit operator int(ObscuredInt value) { return value.GetDecrypted(); }
		public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() + 1); }
		public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.GetDecrypted() - 1); }

		public bool Equals(ObscuredInt other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredInt other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
	}

	[Serializable]
	public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
	{
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredFloat(float value)
		{
			currentCryptoKey = CryptoKey.Next();
			hiddenValue = BitConverter.SingleToInt32Bits(value) ^ currentCryptoKey;
		}

		public float GetDecrypted()
		{
			return BitConverter.Int32BitsToSingle(hiddenValue ^ currentCryptoKey);
		}

		public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
		public static implicit operator float(ObscuredFloat value) { return value.GetDecrypted(); }
		public static ObscuredFloat operator ++(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() + 1f); }
		public static ObscuredFloat operator --(ObscuredFloat input) { return new ObscuredFloat(input.GetDecrypted() - 1f); }

		public bool Equals(ObscuredFloat other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredFloat other && Equals(other); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public int CompareTo(ObscuredFloat other) { return GetDecrypted().CompareTo(other.GetDecrypted()); }
		public override string ToString() { return GetDecrypted().ToString(); }
		public string ToString(string format) { return GetDecrypted().ToString(format); }
	}

	[Serializable]
	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		private int currentCryptoKey;
		private int hiddenValue;

		private ObscuredBool(bool value)
		{
			currentCryptoKey = CryptoKey.Next();
			hiddenValue = (value ? 1 : 0) ^ currentCryptoKey;
		}

		public bool GetDecrypted()
		{
			return (hiddenValue ^ currentCryptoKey) != 0;
		}

		public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
		public static implicit operator bool(ObscuredBool value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredBool other) { return GetDecrypted() == other.GetDecrypted(); }
		public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}

	[Serializable]
	public struct ObscuredVector2 : IEquatable<ObscuredVector2>
	{
		private int currentCryptoKey;
		private int hiddenX;
		private int hiddenY;

		private ObscuredVector2(Vector2 value)
		{
			currentCryptoKey = CryptoKey.Next();
			hiddenX = BitConverter.SingleToInt32Bits(value.x) ^ currentCryptoKey;
			hiddenY = BitConverter.SingleToInt32Bits(value.y) ^ currentCryptoKey;
		}

		public Vector2 GetDecrypted()
		{
			return new Vector2(BitConverter.Int32BitsToSingle(hiddenX ^ currentCryptoKey), BitConverter.Int32BitsToSingle(hiddenY ^ currentCryptoKey));
		}

		public float x { get { return GetDecrypted().x; } }
		public float y { get { return GetDecrypted().y; } }

		public static implicit operator ObscuredVector2(Vector2 value) { return new ObscuredVector2(value); }
		public static implicit operator Vector2(ObscuredVector2 value) { return value.GetDecrypted(); }

		public bool Equals(ObscuredVector2 other) { return GetDecrypted().Equals(other.GetDecrypted()); }
		public override bool Equals(object obj) { return obj is ObscuredVector2 other && Equals(other); }
		public override int GetHashCode() { return GetDecrypted().GetHashCode(); }
		public override string ToString() { return GetDecrypted().ToString(); }
	}
}
