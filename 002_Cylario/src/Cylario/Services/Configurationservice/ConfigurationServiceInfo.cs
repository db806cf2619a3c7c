/*
 * Plain data holders for talking to the device registration service: device identity and DRM
 * details, the server's answers on registration, status and device id, and the content of a
 * downloaded configuration. Most have public setters so they can be filled field by field.
 * DeviceInfo and ConfigurationInfo instead take all values in their constructors and stay fixed
 * afterwards. Several override ToString to give one readable line per object, listing fields by
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Cylario.Services.Configurationservice
{
    /// <summary>
    /// inf sent to server for device registration
    /// </summary>
    class RegistrationInfo
    {
        public License Status { get; set; }

        public string OptionalMessage { get; set; }

        public StatusCode StatusCode { get; set; }
        public bool IsTrialAccount { get; set; }
        /// <summary>
        /// Left unset, this is DateTime.MinValue, as for any DateTime property.
        /// </summary>
        public DateTime TrialExpireDate { get; set; }
        public string DeviceName { get; set; }
    }

    public class DeviceIdentifiersDto
    {
        /// <summary>
        /// Creates DRMInformations up front so callers can set its fields directly without a null
        /// check; it stays non-null unless someone assigns null.
        /// </summary>
        public DeviceIdentifiersDto()
        {

            DRMInformations = new DRMInformationDto();
        }
        public String TelephoneId { get; set; }
        public String WifiMac { get; set; }
        public String BluetoothMac { get; set; }
        public String SerialNo { get; set; }
        public string AndroidId { get; set; }
        public string DeviceId { get; set; }
        public string LegacyDeviceId { get; set; }
        public long DeviceIdVersionCode { get; set; }
        public DRMInformationDto DRMInformations { get; set; }
    }

    public class DRMInformationDto
    {
        public string CommonPssh { get; set; }
        public string ClearKey { get; set; }
        public string WideVine { get; set; }
        public string PlayReady { get; set; }
    }

    /// <summary>
    /// information sent and received from device registration server
    /// holds the response from the server after calling the device register method
    /// </summary>
    class DeviceIdResponse
    {
        public string Status { get; set; }
        public DeviceIdResponseCode ResponseCode { get; set; }
        public string Message { get; set; }
        public string DeviceID { get; set; }
        public string Content { get; set; }
        public bool IsNewDevice { get; set; }

        public override string ToString()
        {
            return $"{nameof(Status)}: {Status}, {nameof(ResponseCode)}: {ResponseCode}, {nameof(Message)}: {Message}, {nameof(DeviceID)}: {DeviceID}, {nameof(Content)}: {Content}, {nameof(IsNewDevice)}: {IsNewDevice}";
        }
    }

    /// <summary>
    /// Device information required for registration
    /// </summary>
    class DeviceInfo
    {
        /// <summary>
        /// Setters are private, so every value comes only from the constructor below.
        /// </summary>
        public string Account { get; private set; }
        public string DeviceId { get; private set; }
        public string DeviceName { get; private set; }
        public string DeviceModel { get; private set; }
        public string OsVersion { get; private set; }

        /// <summary>
        /// Pin is not part of this text, so logging the object shows every other property but not
        /// it.
        /// </summary>
        public override string ToString()
        {
            return $"Account: {Account}, DeviceId: {DeviceId}, DeviceName: {DeviceName}, DeviceModel: {DeviceModel}, OsVersion: {OsVersion}, CylarioVersion: {CylarioVersion}";
        }

        public string CylarioVersion { get; private set; }
        public string Pin { get; private set; }

        /// <summary>
        /// Parameters arrive in a different order from the assignments below; each is copied
        /// unchanged into its matching property, with no checks for null or empty strings.
        /// </summary>
        public DeviceInfo( string account, string deviceId, string deviceName, 
            string deviceModel, string osVersion,string cylarioVersion, string pin)
        {
            Pin = pin;
            CylarioVersion = cylarioVersion;
            OsVersion = osVersion;
            DeviceModel = deviceModel;
            DeviceName = deviceName;
            DeviceId = deviceId;
            Account = account;
        }


    }

    /// <summary>
    /// Configuration guid and revision number
    /// </summary>
    class ConfigurationInfo
    {
        //configuration unique id
        public readonly string ConfigGuid;
        //configuration version identifier
        public readonly int ConfigRevision;

        /// <summary>
        /// readonly fields can only be set here, so an instance keeps one guid and revision for its
        /// whole life.
        /// </summary>
        public ConfigurationInfo(string configGuid, int configRevision)
        {
            ConfigRevision = configRevision;
            ConfigGuid = configGuid;
        }
    }

    /// <summary>
    /// Holds the information of reading a device status from server
    /// </summary>
    class DeviceStatus
    {
        public License Status { get; set; }

        public bool NewConfiguration { get; set; }
        public bool CheckForDatabase { get; set; }

        public string DeviceName { get; set; }

        //optional message from server
        public string OptionalMessage { get; set; }

        public bool UploadFirst { get; set; }
        public bool IsTrialAccount { get; set; }
        /// <summary>
        /// Like other unset DateTime values, this defaults to DateTime.MinValue when not assigned.
        /// </summary>
        public DateTime TrialExpiryDate { get; set; }

        public StatusCode StatusCode { get; set; }
        public bool NewApplicationUpdate { get; set; }
        public string ApplicationUpdateUri { get; set; }
        public bool DebugEnabled { get; set; }
        public string DebugConfigurationId { get; set; }
        public string ApplicationUpdateDescription { get; set; }

        public override string ToString()
        {
            // Joins all fourteen properties into one line; any new property must be added here by
            // hand to appear in this text.
            return $"{nameof(Status)}: {Status}, {nameof(NewConfiguration)}: {NewConfiguration}, {nameof(CheckForDatabase)}: {CheckForDatabase}, {nameof(DeviceName)}: {DeviceName}, {nameof(OptionalMessage)}: {OptionalMessage}, {nameof(UploadFirst)}: {UploadFirst}, {nameof(IsTrialAccount)}: {IsTrialAccount}, {nameof(TrialExpiryDate)}: {TrialExpiryDate}, {nameof(StatusCode)}: {StatusCode}, {nameof(NewApplicationUpdate)}: {NewApplicationUpdate},ApplicationUpdateUri): {ApplicationUpdateUri}, {nameof(DebugEnabled)}: {DebugEnabled}, {nameof(DebugConfigurationId)}: {DebugConfigurationId}, {nameof(ApplicationUpdateDescription)}: {ApplicationUpdateDescription}";
        }
    }

    /// <summary>
    /// Three free-form strings; nothing here limits what Level or ShowEventOn may hold.
    /// </summary>
    class NotifyMessage
    {
        public string Message { get; set; }
        public string Level { get; set; }
        public string ShowEventOn { get; set; }

    }

    /// <summary>
    /// As a struct, each MenuIcon is copied on assignment, so changing a copy taken from a list
    /// leaves the list entry unchanged; an element must be read, changed and written back.
    /// </summary>
    struct MenuIcon
    {
        public string IconName { get; set; }
        public string IconImage { get; set; }
    }

    /// <summary>
    /// Hold the information from the server on new configuration requests
    /// configuration contains the content of a complete configuration as a data type
    /// </summary>
    class ConfigurationContent
    {
        public License Status { get; set; }

        public String Message { get; set; }
        public String Configuration { get; set; }
        /// <summary>
        /// May be null, because unlike DeviceIdentifiersDto this class creates nothing in a
        /// constructor.
        /// </summary>
        public List<MenuIcon> Icons { get; set; }
        public StatusCode StatusCode { get; set; }

        /// <summary>
        /// Configuration is left out of this text, so logging the object does not print it.
        /// </summary>
        public override string ToString()
        {
            return $"{nameof(Status)}: {Status}, {nameof(Message)}: {Message}, {nameof(Icons)}: {Icons}, {nameof(StatusCode)}: {StatusCode}";
        }
    }
}
