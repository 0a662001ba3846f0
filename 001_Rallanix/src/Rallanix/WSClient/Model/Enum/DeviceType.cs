namespace Rallanix.WSClient.Model.Enum
{
    /// <summary>
    /// The device kind sent to the services as a number.
    /// </summary>
    public enum DeviceType
    {
        iOS = 1,
        Android = 2,
        IOS = iOS,
        ANDROID = Android
    }
}
