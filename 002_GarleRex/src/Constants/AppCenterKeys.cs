namespace GarleRex.Constants
{
    /// <summary>
    /// App Center app secrets per platform. These are placeholder values: set the real secrets of
    /// the App Center apps before a release build.
    /// </summary>
    public static class AppCenterKeys
    {
        public const string X_ANDROID_APP_CENTER_KEY = "00000000-0000-0000-0000-00000000a001";
        public const string X_IOS_APP_CENTER_KEY = "00000000-0000-0000-0000-00000000a002";
    }
}
