/*
 * Exception with no message or data, recognised only by its type.
 */
using System;

namespace Rallanix.Exceptions
{
    public class NoConfigurationException : Exception
    {
        public NoConfigurationException()
        {
        }
    }
}
