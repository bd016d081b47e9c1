using System.Collections.Generic;
using Torritix.TechHub.Datatypes;
using Torritix.TechHub.Sdk.Common.Utilities.Helpers;

namespace Torritix.TechHub.Plugins
{
    /// <summary>
    /// Provide helper method to retreive audio input and output device information
    /// </summary>
    public interface IAudioInputOutputRetriever
    {
        /// <summary>
        /// Gets the audio input and output device instance data.
        /// </summary>
        /// <returns>AudioInputOutputDataEx.</returns>
        public List<AudioInputOutputDataEx> GetAllAudioInputOutputData();
    }
}
