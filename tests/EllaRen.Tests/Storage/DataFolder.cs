using System;
using System.IO;
using Xunit;

namespace EllaRen.Tests.Storage
{
    /// <summary>
    /// ELLAREN_DATA_DIR is one for the process, so the tests that point it at a fresh folder run
    /// one at a time in this collection.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class DataFolder
    {
        public const string Name = "ELLAREN_DATA_DIR";

        public static void UseNew()
        {
            Environment.SetEnvironmentVariable(Name, Path.Combine(Path.GetTempPath(), "EllaRen.Tests", Guid.NewGuid().ToString("N")));
        }
    }
}
