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
        /// <returns>List of AudioInputDataEx.</returns>
        public List<AudioInputOutputDataEx> GetAllAudioInputOutputData()
        {
            List<DeviceInformation> deviceInfos = new List<DeviceInformation>();
            DeviceEnumeration.GetAllDevInfoForClassGuid(AudioInputOutputGUID, deviceInfos);
            if (deviceInfos == null || deviceInfos.Count == 0)
            {
                return null;
            }

            List<AudioInputOutputDataEx> audioInputOutputInfos = new List<AudioInputOutputDataEx>(deviceInfos.Count);
            foreach (DeviceInformation deviceInfo in deviceInfos)
            {
                AudioInputOutputDataEx audioInputOutput = CreateAudioInputOutputDataEx(deviceInfo);
                // Handle error : only skips current device failing to be created.
                if (audioInputOutput == null)
                {
                    _log.Error(AudioInputOutputCollector.ErrorMessage).Debug($"GetAllAudioInputOutputData: Fail to get this product {deviceInfo.DeviceId} info, skip to next.");
                    continue;
                }

                audioInputOutputInfos.Add(audioInputOutput!);
            }

            return audioInputOutputInfos;
        }

        private AudioInputOutputDataEx CreateAudioInputOutputDataEx(DeviceInformation audioInputOutputInfo)
        {
            try
            {
                // query the driver info
                string driverName = string.IsNullOrEmpty(audioInputOutputInfo.Service) ? null : WmiQueryHelper.QuerySystemDriverProperty(audioInputOutputInfo.Service);

                // set the ItemId
                string suffixStr;
                int index = audioInputOutputInfo.DeviceId.IndexOf("{");
                suffixStr = audioInputOutputInfo.DeviceId.Substring(index, audioInputOutputInfo.DeviceId.Length - index);

                AudioInputOutputDataEx e = new AudioInputOutputDataEx
                {
                    ItemId = new($"Sound_{suffixStr}"),
                    CollectionTime = DateTimeOffset.UtcNow,
                    Data = new AudioInputOutputInfo
                    {
                        Manufacturer = audioInputOutputInfo.Manufacturer,
                        Model = audioInputOutputInfo.Description,
                        Name = audioInputOutputInfo.Name,
                        DeviceInstanceId = audioInputOutputInfo.DeviceId,
                        ClassGuid = audioInputOutputInfo.ClassGuid,
                        HardwareId = audioInputOutputInfo.HardwareIds[0],
                        DriverName = driverName,
                        DriverVersion = audioInputOutputInfo.DriverVersion,
                        InfName = audioInputOutputInfo.InfFile,
                        DriverProvider = audioInputOutputInfo.DriverProvider,
                        DriverDate = Timestamp.FromDateTime(DateTime.SpecifyKind(audioInputOutputInfo.DriverDate, DateTimeKind.Utc)),
                    },
                };

                if (!string.IsNullOrEmpty(audioInputOutputInfo.DeviceId) && audioInputOutputInfo.DeviceId.Contains("0.0.1.00000000", StringComparison.OrdinalIgnoreCase))
                {
                    // capture
                    e.Data.Description = "Microphone";
                    e.Data.Capability.Add("Microphone");
                }
                else if (!string.IsNullOrEmpty(audioInputOutputInfo.DeviceId) && audioInputOutputInfo.DeviceId.Contains("0.0.0.00000000", StringComparison.OrdinalIgnoreCase))
                {
                    // render
                    e.Data.Capability.Add("SoundCard");
                    e.Data.Description = "Sound Card";
                }

                return e;
            }
            catch (Exception e)
            {
                _log.Error(AudioInputOutputCollector.ErrorMessage).Debug(e);
                return null;
            }
        }
    }
}
