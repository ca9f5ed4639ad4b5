using System;

namespace Core.Model
{
    /// <summary>
    /// One thing a package gives: its type, sub type and amount.
    /// </summary>
    [Serializable]
    public class PackageItem
    {
        public int type;
        public int subType;
        public int amount;
    }
}
