/*
 * Runs AudioInputOutputCollector against a machine file whose path is held in the TECHHUB_MACHINE
 * environment variable, which the stubbed device and WMI helpers read on every call. The tests
 * cover four cases: collecting every item from the plug-in found by its attribute id, collecting
 * one item by id, the exception for an unknown id, and a machine with no devices. The variable is
 * process-wide, so each test sets it just before collecting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Xunit;

namespace Torritix.TechHub.Plugins.Tests
{
    public class AudioInputOutputCollectorTests
    {
        /// <summary>
        /// These are the item ids of the two endpoints in machine.json, listed in the order the
        /// first test expects them back.
        /// </summary>
        private const string Microphone = "Sound_{0.0.1.00000000}.{8a6f3c2e-51d4-4b0e-9c7a-2f1e6d3b9a41}";
        private const string Speakers = "Sound_{0.0.0.00000000}.{3d7b9e10-6c2a-4f85-b1d3-7e0a4c5f2b68}";

        /// <summary>
        /// The default path is relative, so machine.json is looked up in the current working
        /// directory.
        /// </summary>
        private static List<CollectionDatatypeItem<AudioInputOutputInfo>> Collect(ItemId itemId, string machine = "machine.json")
        {
            Environment.SetEnvironmentVariable("TECHHUB_MACHINE", machine);
            return new AudioInputOutputCollector(new Agent()).Collect<AudioInputOutputInfo>(itemId, CancellationToken.None);
        }

        [Fact]
        public void CollectsAllAudioDevicesOfThePluginFoundByItsRegistration()
        {
            Type pluginType = typeof(AudioInputOutputCollector).Assembly.GetTypes()
                .Single(t => t.GetCustomAttribute<DtpPluginAttribute>()?.Id == "{4e243850-bca9-4ab0-9ea0-402294d3cdb9}");
            BaseCollector collector = (BaseCollector)Activator.CreateInstance(pluginType, new Agent());
            Environment.SetEnvironmentVariable("TECHHUB_MACHINE", "machine.json");

            List<CollectionDatatypeItem<AudioInputOutputInfo>> items = collector.Collect<AudioInputOutputInfo>(ItemId.All, CancellationToken.None);

            Assert.Equal([Microphone, Speakers], items.Select(i => i.ItemId.ToString()));
            AudioInputOutputInfo microphone = items[0].Data;
            Assert.Equal(("Microphone", "Microphone"), (microphone.Description, microphone.Capability.Single()));
            Assert.Equal("Service for Realtek HD Audio (WDM)", microphone.DriverName);
            Assert.Equal("Microphone Array", microphone.Model);
            Assert.Equal("MMDEVAPI\\AudioEndpoints", microphone.HardwareId);
            // DriverDate is a protobuf Timestamp, whose ToDateTime gives a UTC DateTime, so the
            // expected value uses DateTimeKind.Utc.
            Assert.Equal(new DateTime(2006, 6, 21, 0, 0, 0, DateTimeKind.Utc), microphone.DriverDate.ToDateTime());
            AudioInputOutputInfo speakers = items[1].Data;
            Assert.Equal(("Sound Card", "SoundCard"), (speakers.Description, speakers.Capability.Single()));
            Assert.Null(speakers.DriverName);
        }

        [Fact]
        public void CollectsOneDeviceByItsItemId()
        {
            // Assert.Single fails unless exactly one item comes back, and it returns that item.
            CollectionDatatypeItem<AudioInputOutputInfo> item = Assert.Single(Collect(new ItemId(Speakers)));

            Assert.Equal(new ItemId(Speakers), item.ItemId);
            Assert.Equal("Speakers (Realtek(R) Audio)", item.Data.Name);
        }

        [Fact]
        public void UnknownItemIdThrows()
        {
            ArgumentOutOfRangeException e = Assert.Throws<ArgumentOutOfRangeException>(() => Collect(new ItemId("Sound_{none}")));

            // Only the start is checked, because ArgumentOutOfRangeException adds the parameter
            // name to Message when one is set.
            Assert.StartsWith("This itemId Sound_{none} does not exist", e.Message);
        }

        [Fact]
        public void MachineWithoutAudioDevicesGivesEmptyList()
        {
            string machine = Path.GetTempFileName();
            // The JSON leaves out SystemDrivers, so that dictionary keeps its empty initializer.
            // The test expects an empty result, not an exception.
            File.WriteAllText(machine, "{\"Devices\":[]}");

            Assert.Empty(Collect(ItemId.All, machine));
        }
    }
}
