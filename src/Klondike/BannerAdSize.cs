namespace Klondike
{
    /// <summary>
    /// The two ad sizes the banner classes set up: a strip banner or a medium rectangle.
    /// </summary>
    public enum BannerAdSize
    {
        Banner,
        Rectangle
    }

    public enum BannerAdPosition
    {
        Top,
        Center,
        Bottom
    }
}
