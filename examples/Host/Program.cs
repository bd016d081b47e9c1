/*
 * Loads the AudioInputOutputCollector assembly, creates its one type marked with
 * DtpPluginAttribute with a new Agent, and prints that attribute's name, id and description. It
 * then collects AudioInputOutputInfo items for the id in the first argument, or for all items when
 * there is none, and prints one line per item. It returns 1 after an ArgumentOutOfRangeException
 * and 0 otherwise.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Host
{
    /// <summary>
    /// Does the TechHub host's part for the plug-in: finds it by its registration, creates it and collects.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Single throws unless exactly one type in the assembly carries the attribute.
            Type pluginType = Assembly.Load("AudioInputOutputCollector").GetTypes().Single(t => t.IsDefined(typeof(DtpPluginAttribute)));
            DtpPluginAttribute plugin = pluginType.GetCustomAttribute<DtpPluginAttribute>();
            Console.WriteLine($"{plugin.Name} {plugin.Id}: {plugin.Description}");
            // The plug-in needs a public constructor that accepts one Agent, and it must derive
            // from BaseCollector or the cast throws.
            BaseCollector collector = (BaseCollector)Activator.CreateInstance(pluginType, new Agent());
            try
            {
                foreach (CollectionDatatypeItem<AudioInputOutputInfo> item in collector.Collect<AudioInputOutputInfo>(args.Length > 0 ? new ItemId(args[0]) : ItemId.All, CancellationToken.None))
                {
                    AudioInputOutputInfo d = item.Data;
                    // Capabilities are joined with commas, so an empty list prints nothing after
                    // Capability=.
                    Console.WriteLine($"{item.ItemId}: Name={d.Name}; Description={d.Description}; Capability={string.Join(",", d.Capability)}; Manufacturer={d.Manufacturer}; Model={d.Model}; "
                        + $"DeviceInstanceId={d.DeviceInstanceId}; ClassGuid={d.ClassGuid}; HardwareId={d.HardwareId}; DriverName={d.DriverName}; DriverVersion={d.DriverVersion}; "
                        + $"InfName={d.InfName}; DriverProvider={d.DriverProvider}; DriverDate={d.DriverDate}");
                }
            }
            catch (ArgumentOutOfRangeException e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            return 0;
        }
    }
}
