namespace Match3
{
    /// <summary>
    /// Per-type spawn limits for drops and obstacles.
    /// </summary>
    [System.Serializable]
    public class LimitData
    {
        public System.Collections.Generic.List<DropLimitItemData> dropLimits = new System.Collections.Generic.List<DropLimitItemData>();
        public System.Collections.Generic.List<ObstacleLimitItemData> obstacleLimits = new System.Collections.Generic.List<ObstacleLimitItemData>();
    }
}
