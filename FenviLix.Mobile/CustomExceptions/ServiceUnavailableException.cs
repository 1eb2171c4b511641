using System;

namespace FenviLix.Mobile.CustomExceptions
{
    /// <summary>
    /// When the service times out or is unavailable.
    /// </summary>
    public class ServiceUnavailableException : Exception
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceUnavailableException(string message) : base(message)
        {
        }
    }
}
