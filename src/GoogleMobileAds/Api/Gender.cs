namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the different gender options for targeting ad requests.
    /// </summary>
    public enum Gender
    {
        /// <summary>
        /// Gender is unknown and unspecified.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Gender is specified as male.
        /// </summary>
        Male = 1,

        /// <summary>
        /// Gender is specified as female.
        /// </summary>
        Female = 2,
    }
}
