namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Represents the different positions a banner ad can be in.
    /// </summary>
    public enum AdPosition
    {
        /// <summary>
        /// Banner is positioned at the top of the screen.
        /// </summary>
        Top = 0,

        /// <summary>
        /// Banner is positioned at the bottom of the screen.
        /// </summary>
        Bottom = 1,

        /// <summary>
        /// Banner is positioned on the top-left corner of the screen.
        /// </summary>
        TopLeft = 2,

        /// <summary>
        /// Banner is positioned on the top-right corner of the screen.
        /// </summary>
        TopRight = 3,

        /// <summary>
        /// Banner is positioned on the bottom-left corner of the screen.
        /// </summary>
        BottomLeft = 4,

        /// <summary>
        /// Banner is positioned on the bottom-right corner of the screen.
        /// </summary>
        BottomRight = 5,
    }
}
