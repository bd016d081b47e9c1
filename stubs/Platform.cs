// Stand-in for the TechHub platform that hosts the plug-in (its maker's, served by no registry):
// only the members that the plug-in and its host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Google.Protobuf.WellKnownTypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using Torritix.TechHub.Sdk.Common.Utilities.Logging;

namespace Torritix.Client.Framework.Interfaces
{
    public interface IAgent
    {
    }

    public class Agent : IAgent
    {
    }
}

namespace Torritix.TechHub.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DtpPluginAttribute(string id, string name, string description) : Attribute
    {
        public string Id { get; } = id;

        public string Name { get; } = name;

        public string Description { get; } = description;
    }
}

namespace Torritix.TechHub.Common
{
    public record CollectionDatatypeItem<T>(T Data, ItemId ItemId, DateTimeOffset CollectionTime);
}

namespace Torritix.TechHub.Common.Utilities.BaseClasses
{
    public abstract class BaseCollector(string logId)
    {
        protected readonly IDtpLog _log = new DtpLog(logId);

        public List<CollectionDatatypeItem<T>> Collect<T>(ItemId itemId, CancellationToken cancellationToken)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.IsDefined(typeof(CollectionMethodAttribute)) && m.ReturnType == typeof(List<CollectionDatatypeItem<T>>));
            return (List<CollectionDatatypeItem<T>>)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, [itemId, cancellationToken], null);
        }

        [AttributeUsage(AttributeTargets.Method)]
        public class CollectionMethodAttribute : Attribute
        {
        }
    }

    public abstract class BaseCollectorPlugin(string logId) : BaseCollector(logId)
    {
    }
}

namespace Torritix.TechHub.Sdk.Common.Identifiers
{
    public record ItemId(string Value)
    {
        public static readonly ItemId All = new("all");

        public bool IsAll => this == All;

        public override string ToString() => Value;
    }
}

namespace Torritix.TechHub.Sdk.Common.Utilities.Logging
{
    public interface IDtpLog
    {
        IDtpLog Error(string message);

        IDtpLog Debug(string message);

        IDtpLog Debug(Exception exception);
    }

    public class DtpLog(string logId) : IDtpLog
    {
        public IDtpLog Error(string message) => Write("Error", message);

        public IDtpLog Debug(string message) => Write("Debug", message);

        public IDtpLog Debug(Exception exception) => Write("Debug", exception.ToString());

        private IDtpLog Write(string level, string message)
        {
            Console.Error.WriteLine($"[{logId}] {level}: {message}");
            return this;
        }
    }

    public abstract class DebugExProperty
    {
        protected DebugExProperty(IDtpLog log)
        {
        }
    }
}

namespace Torritix.TechHub.Datatypes
{
    public class AudioInputOutputInfo
    {
        public string Manufacturer { get; set; }

        public string Model { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string DeviceInstanceId { get; set; }

        public string ClassGuid { get; set; }

        public string HardwareId { get; set; }

        public string DriverName { get; set; }

        public string DriverVersion { get; set; }

        public string InfName { get; set; }

        public string DriverProvider { get; set; }

        public Timestamp DriverDate { get; set; }

        public List<string> Capability { get; } = [];
    }
}
