using System;

namespace VirusTotalNET.Objects
{
    /// <summary>
    ///     All REST call responses inherits this interface.
    ///     Make sure to check the "ResponseCode" to determine if the request was successfull.
    /// </summary>
    public interface IResponseCode
    {
        /// <summary>
        ///     Shows the resource state. For example: If 0, then the item was not present in VirusTotal's dataset.
        /// </summary>
        Int32 ResponseCode { get; set; }

        /// <summary>
        ///     This string gives more insight into what went wrong.
        /// </summary>
        String VerboseMsg { get; set; }
    }
}
