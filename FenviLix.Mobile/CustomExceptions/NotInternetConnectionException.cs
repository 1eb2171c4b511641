using System;

namespace FenviLix.Mobile.CustomExceptions
{
    /// <summary>
    /// When internet is not available.
    /// </summary>
    public class NotInternetConnectionException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public NotInternetConnectionException()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public NotInternetConnectionException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the lower-level failure as InnerException, so its cause and stack trace stay
        /// available beside the connectivity message.
        /// </summary>
        public NotInternetConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
