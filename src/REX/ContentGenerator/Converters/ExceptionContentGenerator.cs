using System;

namespace REX.ContentGenerator.Converters
{
    /// <summary>
    /// Raised by the converters for an unsupported category or an argument of the wrong type.
    /// </summary>
    public class ExceptionContentGenerator : Exception
    {
        public ExceptionContentGenerator(string message)
            : base(message)
        {
        }

        /// <summary>
        /// An object of the wrong type was passed where unexpectedType was expected.
        /// </summary>
        public ExceptionContentGenerator(Type unexpectedType)
            : base("An object of type " + unexpectedType.Name + " was expected.")
        {
        }
    }
}
