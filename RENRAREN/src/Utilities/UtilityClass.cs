/*
 * Wraps a string in two value types, PhoneNumberKey and StringKey, whose equality and hashing come
 * only from that string, so equal strings give equal keys with the same hash, as dictionary or set
 * keys need. Comparison uses string ==, which is ordinal and case-sensitive, so "A1" and "a1" are
 * different keys. A default key holds null, hashes to 0 and equals only other null keys.
 */
using System;

namespace RENRAREN.Utilities
{
    [Serializable]
    public struct PhoneNumberKey: IEquatable<PhoneNumberKey>
    {
        private readonly string _mStrPhoneNum;

        public PhoneNumberKey(string strPhoneNum)
        {
            _mStrPhoneNum = strPhoneNum;
        }

        public override int GetHashCode()
        {
            // A null number gives hash 0, which keeps two null keys, which are equal, on the same
            // hash.
            return _mStrPhoneNum == null ? 0 : _mStrPhoneNum.GetHashCode();
        }

        public bool Equals(PhoneNumberKey key)
        {
            return key._mStrPhoneNum == _mStrPhoneNum;
        }

        public override bool Equals(object obj)
        {
            return Equals((PhoneNumberKey)obj);
        }

        public static bool operator == (PhoneNumberKey left, PhoneNumberKey right)
        {
            return left.Equals(right);
        }

        public static bool operator != (PhoneNumberKey left, PhoneNumberKey right)
        {
            return !left.Equals(right);
        }
    }

    [Serializable]
    public struct StringKey: IEquatable<StringKey>
    {
        /// <summary>
        /// This is used to contain a string that we will return
        /// using the GetStringKey method.
        /// </summary>
        private readonly string _mStrKey;

        public StringKey(string strKey)
        {
            _mStrKey = strKey;
        }

        public string GetStringKey()
        {
            return _mStrKey;
        }

        public override int GetHashCode()
        {
            return _mStrKey == null ? 0 : _mStrKey.GetHashCode();
        }

        public bool Equals(StringKey key)
        {
            return key._mStrKey == _mStrKey;
        }

        public override bool Equals(object obj)
        {
            return Equals((StringKey)obj);
        }

        /// <summary>
        /// Both operators go through Equals, so == and Equals never disagree.
        /// </summary>
        public static bool operator ==(StringKey left, StringKey right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(StringKey left, StringKey right)
        {
            return !left.Equals(right);
        }
    }

}
