/*
 * Serves audio device records to the plugin host as collection items. The collection method asks
 * the retriever for every audio device and wraps each record's data, item id and collection time
 * in a collection item. It then returns either all of them or only those matching the requested
 * item id. Finding no devices gives an empty list, while a specific id with no match throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Torritix.Client.Framework.Interfaces;
using Torritix.TechHub.Common.Attributes;
using Torritix.TechHub.Common.Utilities.BaseClasses;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;
using CollectionDatatypeItem = Torritix.TechHub.Common.CollectionDatatypeItem<Torritix.TechHub.Datatypes.AudioInputOutputInfo>;

namespace Torritix.TechHub.Plugins
{
    [DtpPlugin(Id, Name, Description)]
    public class AudioInputOutputCollector : BaseCollectorPlugin
    {
        private const string Id = "{4e243850-bca9-4ab0-9ea0-402294d3cdb9}";
        private const string Name = "Audio Input Output Collector";
        private const string LogId = "AuIOCol";
        private const string Description = "Collect audio input and output devices' data";
        /// <summary>
        /// Logged by the retriever whenever a device record cannot be built, so both classes report
        /// the same failure text.
        /// </summary>
        internal const string ErrorMessage = "Failure during the collection of AudioInputOutput information.";
        private readonly IAudioInputOutputRetriever _retriever;

        public AudioInputOutputCollector(IAgent agent) : base(LogId)
        {
            // The retriever writes to the same log that the base constructor created from LogId.
            _retriever = new AudioInputOutputRetriever(_log);
        }

        /// <summary>
        /// Gets all the audio related devices.
        /// </summary>
        /// <param name="itemId">The item id.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>System.Collections.Generic.List&lt;Torritix.TechHub.Common.CollectionDatatypeItem&lt;Torritix.TechHub.Datatypes.AudioInputOutputInfo&gt;&gt;.</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">itemId - This itemId {itemId} does not exist</exception>
        [BaseCollector.CollectionMethod]
        private List<CollectionDatatypeItem> CollectAudioInputOutputInfo(ItemId itemId, CancellationToken cancellationToken)
        {
            // Devices are enumerated afresh on each call, so the collection times reflect this
            // call.
            List<AudioInputOutputDataEx> audioInputOutputInfos = _retriever.GetAllAudioInputOutputData();
            if (audioInputOutputInfos == null)
            {
                // The retriever returns null when it finds no device of its class, and that
                // becomes an empty result rather than an error, even when a specific item id was
                // requested.
                return [];
            }

            if (itemId.IsAll)
            {
                return audioInputOutputInfos.Select(audioInputOutputInfo =>
                {
                    return new CollectionDatatypeItem(audioInputOutputInfo.Data, audioInputOutputInfo.ItemId, audioInputOutputInfo.CollectionTime);
                }).ToList();
            }
            else
            {
                // Keeps only the records whose id equals the requested one; if several devices
                // produced the same id, all of them are returned.
                List<CollectionDatatypeItem> audioInputOutputItems = audioInputOutputInfos.Where(audioInputOutputInfo => audioInputOutputInfo.ItemId == itemId).Select(audioInputOutputInfo =>
                {
                    return new CollectionDatatypeItem(audioInputOutputInfo.Data, audioInputOutputInfo.ItemId, audioInputOutputInfo.CollectionTime);
                }).ToList();
                if (!audioInputOutputItems.Any())
                {
                    // A specific id that is absent from a non-empty device list is treated as an
                    // invalid request, unlike the empty case above.
                    throw new ArgumentOutOfRangeException(nameof(itemId), $"This itemId {itemId} does not exist");
                }

                return audioInputOutputItems;
            }
        }
    }
}
