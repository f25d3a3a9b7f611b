using System;

namespace Branevik.Lib.Install
{
    /// <summary>An integration step of the suite's installer could not be done.</summary>
    public class BranevikInstallException : Exception
    {
        public BranevikInstallException(string message) : base(message)
        {
        }
    }
}
