/*
 * Builds one audio device record per device enumerated under a fixed device class GUID, pairing
 * each with a generated item id and the current UTC time. GetAllAudioInputOutputData runs the
 * enumeration and hands each device to CreateAudioInputOutputDataEx. That method maps the device's
 * properties and looks up the driver name through a WMI query when a service is set. It also tags
 * the device as a microphone or a sound card from its device id. A device whose mapping throws is
 * logged and left out, so one bad device never aborts the rest.
 */
using System;
using System.Collections.Generic;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;
using Google.Protobuf.WellKnownTypes;
using static Torritix.TechHub.Sdk.Common.Utilities.Helpers.DeviceEnumeration;

namespace Torritix.TechHub.Plugins
{
    /// <summary>
    /// Provides helper methods to retrieve audio input and output device information.
    /// </summary>
    public class AudioInputOutputRetriever : DebugExProperty, IAudioInputOutputRetriever
    {
        private const string AudioInputOutputGUID = "{c166523c-fe0c-4a94-a586-f1a80cfbbf3e}";
        private readonly IDtpLog _log;

        public AudioInputOutputRetriever(IDtpLog log) : base(log)
        {
            _log = log;
        }

        /// <summary>
        /// Gets the audio input and output device instance data.
        /// </summary>
        /// <returns>List of AudioInputOutputDataEx.</returns>
        public List<AudioInputOutputDataEx> GetAllAudioInputOutputData()
        {
            List<DeviceInformation> deviceInfos = new List<DeviceInformation>();
            // The enumeration fills the supplied list in place rather than returning a new one.
            DeviceEnumeration.GetAllDevInfoForClassGuid(AudioInputOutputGUID, deviceInfos);
            if (deviceInfos == null || deviceInfos.Count == 0)
            {
                // Null, not an empty list, signals that no device was found; the collector maps it
                // to an empty result.
                return null;
            }

            List<AudioInputOutputDataEx> audioInputOutputInfos = new List<AudioInputOutputDataEx>(deviceInfos.Count);
            foreach (DeviceInformation deviceInfo in deviceInfos)
            {
                AudioInputOutputDataEx audioInputOutput = CreateAudioInputOutputDataEx(deviceInfo);
                // Handle error : only skips current device failing to be created.
                if (audioInputOutput == null)
                {
                    // Logs the shared failure text at error level and the device id at debug
                    // level; the exception itself was already logged inside
                    // CreateAudioInputOutputDataEx.
                    _log.Error(AudioInputOutputCollector.ErrorMessage).Debug($"GetAllAudioInputOutputData: Fail to get this product {deviceInfo.DeviceId} info, skip to next.");
                    continue;
                }

                audioInputOutputInfos.Add(audioInputOutput);
            }

            return audioInputOutputInfos;
        }

        private AudioInputOutputDataEx CreateAudioInputOutputDataEx(DeviceInformation deviceInfo)
        {
            try
            {
                // query the driver info
                string driverName = string.IsNullOrEmpty(deviceInfo.Service) ? null : WmiQueryHelper.QuerySystemDriverProperty(deviceInfo.Service);

                // set the ItemId
                int index = deviceInfo.DeviceId.IndexOf("{");
                // The suffix runs from the first '{' to the end of the device id: a device id of
                // ABC\{12}.X yields the item id Sound_{12}.X. A device id without '{' gives an
                // index of -1, so Substring throws and the catch below skips the device.
                string suffixStr = deviceInfo.DeviceId.Substring(index, deviceInfo.DeviceId.Length - index);

                AudioInputOutputDataEx audioInputOutput = new AudioInputOutputDataEx
                {
                    ItemId = new($"Sound_{suffixStr}"),
                    CollectionTime = DateTimeOffset.UtcNow,
                    Data = new AudioInputOutputInfo
                    {
                        Manufacturer = deviceInfo.Manufacturer,
                        Model = deviceInfo.Description,
                        Name = deviceInfo.Name,
                        DeviceInstanceId = deviceInfo.DeviceId,
                        ClassGuid = deviceInfo.ClassGuid,
                        HardwareId = deviceInfo.HardwareIds[0],
                        DriverName = driverName,
                        DriverVersion = deviceInfo.DriverVersion,
                        InfName = deviceInfo.InfFile,
                        DriverProvider = deviceInfo.DriverProvider,
                        DriverDate = Timestamp.FromDateTime(DateTime.SpecifyKind(deviceInfo.DriverDate, DateTimeKind.Utc)),
                    },
                };

                // The checks run in order, so an id containing both markers is tagged only as a
                // microphone, and an id containing neither leaves Description and Capability
                // unset.
                if (!string.IsNullOrEmpty(deviceInfo.DeviceId) && deviceInfo.DeviceId.Contains("0.0.1.00000000", StringComparison.OrdinalIgnoreCase))
                {
                    // capture
                    audioInputOutput.Data.Description = "Microphone";
                    audioInputOutput.Data.Capability.Add("Microphone");
                }
                else if (!string.IsNullOrEmpty(deviceInfo.DeviceId) && deviceInfo.DeviceId.Contains("0.0.0.00000000", StringComparison.OrdinalIgnoreCase))
                {
                    // render
                    audioInputOutput.Data.Capability.Add("SoundCard");
                    audioInputOutput.Data.Description = "Sound Card";
                }

                return audioInputOutput;
            }
            catch (Exception e)
            {
                // Any exception here, such as one from an empty HardwareIds array or from the
                // driver query, is logged and turned into null, so the caller skips only this
                // device.
                _log.Error(AudioInputOutputCollector.ErrorMessage).Debug(e);
                return null;
            }
        }
    }
}
