using System.IO;
using System.Linq;
using TransferProfiles;
using Xunit;

namespace AfmDatabaseLayer.Tests
{
    public class DatabaseLayerTests : TestFolder
    {
        [Fact]
        public void InitCreatesTheDatabaseFromTheScriptAndAProfileReadsBack()
        {
            Db.Init("Test Product", 7, "AfmDatabase.sql");
            var profile = new QuickConnectProfile { Name = "Site" };
            Db.AddProfile(profile);

            Assert.True(File.Exists(Path.Combine(Root, "Test Product", "7.0", "Test Product.db")));
            Assert.Equal(@"Test Product\7.0", Db.GetPathAfterLocalAppData());
            var stored = Assert.Single(Db.GetAllProfiles());
            Assert.Equal(profile.ProfileGuid, stored.ProfileGuid);
            Assert.Equal("Site", stored.Name);
            Assert.Null(Db.GetApplicationSettings());
        }
    }
}
