using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Core.Model
{
    /// <summary>
    /// A package of the backend's shop catalogue: the store product it is sold as (referenceId),
    /// its category ("coin", "pack", "starter_pack"), display order, price, what it gives, and the
    /// app's own display data (JSON).
    /// </summary>
    [Serializable]
    public class Package
    {
        public int id;
        public string referenceId;
        public string category;
        public int displayOrder;
        public decimal price;
        public string currency = "USD";
        public List<PackageItem> items = new List<PackageItem>();
        public string appData;

        public PackageAppData GetAppData()
        {
            return (string.IsNullOrEmpty(appData) ? null : JsonConvert.DeserializeObject<PackageAppData>(appData)) ?? new PackageAppData();
        }
    }
}
