/*
 * Checks two helpers: DisplayNameConverter, which turns a property name into a caption from a
 * ResourceManager or from the name itself, and EmbeddedAssembly, which loads a named manifest
 * resource of this test assembly and writes a copy to the temp folder.
 */
using System.IO;
using System.Resources;
using AutoDataGrid.Converters;
using DataTypes;
using Xunit;

namespace PartsDatabase.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Returns a caption only for "Weight" and null for every other name, so those names fall
        /// through to the name-splitting path.
        /// </summary>
        private class Captions : ResourceManager
        {
            public override string GetString(string name) => name == "Weight" ? "Mass of one part" : null;
        }

        [Fact]
        public void DisplayNamesComeFromResourcesOrFromTheSplitName()
        {
            Assert.Equal("Mass of one part", DisplayNameConverter.GetDisplayName("Weight", new Captions()));
            // Here each capital letter starts a new word, so "ID" becomes two words.
            Assert.Equal("Order I D", DisplayNameConverter.GetDisplayName("OrderID", new Captions()));
            // Underscores become spaces, and the letters keep their case, as the next line shows.
            Assert.Equal("First Name", DisplayNameConverter.GetDisplayName("First_Name"));
            Assert.Equal("customer name", DisplayNameConverter.GetDisplayName("customer_name"));
            Assert.Null(DisplayNameConverter.GetDisplayName(null));

            // The shared manager is used when none is given.
            DisplayNameConverter.ResourceManager = new Captions();
            // The manager is a shared static, so the finally block resets it to null; otherwise
            // later tests would keep getting the "Weight" caption.
            try
            {
                Assert.Equal("Mass of one part", DisplayNameConverter.GetDisplayName("Weight"));
            }
            finally
            {
                DisplayNameConverter.ResourceManager = null;
            }
        }

        [Fact]
        public void EmbeddedAssemblyLoadsAndIsCopiedToTheTempFolder()
        {
            string copy = Path.Combine(Path.GetTempPath(), "xunit.assert.dll");
            // Removing any earlier copy means the next check proves that Load wrote the file;
            // File.Delete does not throw when the file is absent.
            File.Delete(copy);

            Assert.True(EmbeddedAssembly.Load("Embedded.xunit.assert.dll"));
            Assert.True(File.Exists(copy));
            // Matching lengths show that the copy holds the whole resource stream.
            using (var resource = typeof(HelperTests).Assembly.GetManifestResourceStream("Embedded.xunit.assert.dll"))
                Assert.Equal(resource.Length, new FileInfo(copy).Length);

            // An unknown resource name makes Load return false rather than throw.
            Assert.False(EmbeddedAssembly.Load("Embedded.missing.dll"));
        }
    }
}
