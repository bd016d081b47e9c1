// Stand-in for the Windows device tree and WMI that the platform's helpers read: here both read
// the JSON machine file named by the environment variable TECHHUB_MACHINE (see machine.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Torritix.TechHub.Sdk.Common.Utilities.Helpers
{
    public static class DeviceEnumeration
    {
        public static void GetAllDevInfoForClassGuid(string classGuid, List<DeviceInformation> deviceInfos)
        {
            deviceInfos.AddRange(Machine.Read().Devices.Where(d => string.Equals(d.ClassGuid, classGuid, StringComparison.OrdinalIgnoreCase)));
        }

        public class DeviceInformation
        {
            public string DeviceId { get; set; }

            public string ClassGuid { get; set; }

            public string Name { get; set; }

            public string Description { get; set; }

            public string Manufacturer { get; set; }

            public string[] HardwareIds { get; set; }

            public string Service { get; set; }

            public string DriverVersion { get; set; }

            public string InfFile { get; set; }

            public string DriverProvider { get; set; }

            public DateTime DriverDate { get; set; }
        }
    }

    public static class WmiQueryHelper
    {
        public static string QuerySystemDriverProperty(string serviceName)
        {
            return Machine.Read().SystemDrivers.GetValueOrDefault(serviceName);
        }
    }

    internal class Machine
    {
        public List<DeviceEnumeration.DeviceInformation> Devices { get; set; } = [];

        public Dictionary<string, string> SystemDrivers { get; set; } = [];

        public static Machine Read()
        {
            return JsonSerializer.Deserialize<Machine>(File.ReadAllText(Environment.GetEnvironmentVariable("TECHHUB_MACHINE")));
        }
    }
}
