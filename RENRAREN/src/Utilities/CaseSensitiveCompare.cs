using System;
using System.Collections.Generic;

namespace RENRAREN.Utilities
{
    /// <summary>
    /// Compares group names exactly, upper and lower case apart.
    /// </summary>
    public class CaseSensitiveCompare : IEqualityComparer<string>
    {
        public bool Equals(string x, string y)
        {
            return string.Equals(x, y, StringComparison.Ordinal);
        }

        public int GetHashCode(string obj)
        {
            return obj == null ? 0 : StringComparer.Ordinal.GetHashCode(obj);
        }
    }
}
