using System;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Identifiers;

namespace Torritix.TechHub.Plugins
{
    /// <summary>
    /// A style of device info for audio input and output device data purpose.
    /// </summary>
    public class AudioInputOutputDataEx
    {
        /// <summary>
        /// Gets or sets the item id.
        /// </summary>
        public ItemId ItemId { get; set; }

        /// <summary>
        /// Gets or sets the collection time.
        /// </summary>
        public DateTimeOffset CollectionTime { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public AudioInputOutputInfo Data { get; set; }
    }
}
