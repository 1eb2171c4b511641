/*
 * Exception type whose only addition is a constructor that takes a message.
 */
using System;

namespace FenviLix.Mobile.CustomExceptions
{
    public class ItemNotFoundException : Exception
    {
        public ItemNotFoundException(string message) : base(message) { }
    }
}
