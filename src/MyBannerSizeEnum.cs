/// <summary>
/// The banner sizes to choose from: Empty or Banner_320x50.
/// </summary>
public enum MyBannerSizeEnum
{
    Empty,
    Banner_320x50
}
