namespace talnenia.Infrastructure
{
    /// <summary>
    /// any Views to get registered to a region 
    /// </summary>
    public interface IViewRegionRegistration
    {
        /// <summary>
        /// region name
        /// </summary>
        string RegionName { get; }
    }
}
