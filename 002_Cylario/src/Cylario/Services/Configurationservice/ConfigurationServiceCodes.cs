namespace Cylario.Services.Configurationservice
{
    /// <summary>
    /// licence state of the device as the configuration server reports it
    /// </summary>
    public enum License
    {
        Valid,
        Invalid,
        Expired,
        NotEnoughLicenses
    }

    /// <summary>
    /// outcome of a call to the configuration server
    /// </summary>
    public enum StatusCode
    {
        Ok,
        Error,
        Unauthorized,
        NotFound
    }

    /// <summary>
    /// outcome of the device registration call
    /// </summary>
    public enum DeviceIdResponseCode
    {
        Ok,
        NewDevice,
        Error
    }
}
