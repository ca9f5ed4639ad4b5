using System;
using System.Collections.Generic;
using com.calnero.managers.exchangeManager;

namespace FluxCore.Social
{
    /// <summary>
    /// A newspaper carried in a message: which one, its layout and the rewards it gives.
    /// </summary>
    [Serializable]
    public class FluxNewspaperData
    {
        public int Id;
        public int NewspaperLayout;
        public List<ExchangeData> Rewards = new List<ExchangeData>();
    }
}
