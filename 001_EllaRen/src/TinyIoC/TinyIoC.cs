using System;
using System.Linq.Expressions;

namespace TinyIoC
{
    /// <summary>
    /// Indicates behaviour when a duplicate implementation is detected
    /// during automatic registration
    /// </summary>
    public enum DuplicateImplementationActions
    {
        /// <summary>
        /// Register the duplicate implementation
        /// </summary>
        RegisterSingle,

        /// <summary>
        /// Register the duplicate implementation
        /// </summary>
        RegisterMultiple,

        /// <summary>
        /// Fail immediately
        /// </summary>
        Fail,
    }

    /// <summary>
    /// Indicates behaviour when an attempt is made to resolve an unregistered type.
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve the type first before failing
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail immediately
        /// </summary>
        Fail,

        /// <summary>
        /// Only warn about failure and return null
        /// </summary>
        [Obsolete("This option is no longer supported and will behave as Fail.", true)]
        GenericsOnly
    }

    /// <summary>
    /// Indicates behaviour when an attempt is made to resolve unregistered type name/key
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Attempt to resolve the unnamed/unkeyed type
        /// </summary>
        AttemptUnnamedResolution,

        /// <summary>
        /// Fail immediately
        /// </summary>
        Fail,
    }
}
