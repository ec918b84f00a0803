/*
 * Runs three infrastructure checks against the real file system. The first writes settings through
 * XmlSerializer to a temporary file and reads them back, checking that the password is not stored
 * as clear text. The second drives the thumbnail cache through insert, finish, fail and delete,
 * and reads its size back from the saved cache settings file. The third checks which error code
 * each ValidationUtil rule gives.
 */
using System;
using System.IO;
using Galvitix.Core.Cache;
using Galvitix.Core.Utils;
using Galvitix.Core.Serialization;
using Galvitix.Core.Settings.App;
using Galvitix.Core.Web;
using Xunit;

namespace Galvitix.Tests
{
    /// <summary>
    /// What the start sets up: the settings files and the caches; and the checks of the forms.
    /// </summary>
    public class InfrastructureTests
    {
        [Fact]
        public void SettingsKeepThePasswordEncryptedInTheirFile()
        {
            // A random file name keeps runs apart. Load runs before the file exists, so the test
            // relies on Data coming back usable with no file to read.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var saved = new XmlSerializer<GeneralSettings>(file);
            saved.Load();
            saved.Data.UserName = "ann";
            saved.Data.Password = "secret pass";
            saved.Save();

            // A second serializer reads the file afresh, so the password checked below has gone
            // through what Save wrote rather than an in-memory copy.
            var loaded = new XmlSerializer<GeneralSettings>(file);
            loaded.Load();

            // The raw file must not hold the password while the loaded value does, so the value is
            // stored changed and restored on Load.
            Assert.DoesNotContain("secret pass", File.ReadAllText(file));
            Assert.Equal("ann", loaded.Data.UserName);
            Assert.Equal("secret pass", loaded.Data.Password);
            File.Delete(file);
        }

        [Fact]
        public void TheCacheKeepsFinishedDownloadsAndDropsFailedAndDeletedOnes()
        {
            var cache = new ThumbnailCacheManager();
            // The URL is made unique with an upper-case extension. Later lookups use its
            // lower-case form, so the test relies on the cache matching URLs without regard to
            // case.
            string url = "http://pictures.example/" + Guid.NewGuid().ToString("N") + ".PNG";
            string failedUrl = url + "?failed";

            // The returned path is where the caller writes the download. The 3 bytes written here
            // are what the size check at the end expects to disappear.
            string path = cache.InsertImageBeingDownloaded(url, "picture.png");
            File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
            // Inserting a URL already being downloaded, even in another case, gives an empty
            // string instead of a second path.
            Assert.Equal(string.Empty, cache.InsertImageBeingDownloaded(url.ToLower(), "picture.png"));
            cache.ImageFinishedDownloading(url, true);
            string failedPath = cache.InsertImageBeingDownloaded(failedUrl, "failed.png");
            File.WriteAllBytes(failedPath, new byte[] { 1 });
            // Reporting a failed download must drop the entry and delete its file, as the asserts
            // below check.
            cache.ImageFinishedDownloading(failedUrl, false);

            string cachePath;
            Assert.True(cache.TryGetImage(url.ToLower(), out cachePath));
            Assert.Equal(path, cachePath);
            Assert.False(cache.TryGetImage(failedUrl, out cachePath));
            Assert.False(File.Exists(failedPath));

            // The size is compared before and after the delete, so whatever else the shared cache
            // holds cancels out. For example, a saved size of 1000 must become 997 once the 3-byte
            // file is gone.
            long size = SavedCacheSize(cache);
            cache.DeleteImage(url);
            Assert.False(cache.TryGetImage(url, out cachePath));
            Assert.Equal(size - 3, SavedCacheSize(cache));
        }

        /// <summary>
        /// The cache's settings are saved first and CacheSize is read back through a new serializer
        /// on the thumbnail cache file. The figure is therefore what persists on disk, not an
        /// in-memory count.
        /// </summary>
        private static long SavedCacheSize(CacheManager cache)
        {
            cache.SaveSettings();
            var saved = new XmlSerializer<CacheManagerSettings>(Core.Utils.FileUtil.ThumbnailCacheFile);
            saved.Load();
            return saved.Data.CacheSize;
        }

        /// <summary>
        /// The checks of the account and invitation forms (InviteController can't load under
        /// Mono): the first rule a value breaks gives the error.
        /// </summary>
        [Fact]
        public void ValidationGivesTheErrorOfTheFirstRuleBroken()
        {
            // A list of addresses is a bad format, while a blank address counts as empty.
            // Passwords that differ give a mismatch before their length is checked; the same short
            // pair gives too short.
            Assert.Equal(ErrorCode.None, ValidationUtil.ValidateEmail("ann@pictures.example"));
            Assert.Equal(ErrorCode.EmailBadFormat, ValidationUtil.ValidateEmail("ann.pictures.example"));
            Assert.Equal(ErrorCode.EmailBadFormat, ValidationUtil.ValidateEmail("ann@pictures.example, bob"));
            Assert.Equal(ErrorCode.EmailEmpty, ValidationUtil.ValidateEmail(" "));
            Assert.Equal(ErrorCode.RealNameEmpty, ValidationUtil.ValidateRealName(""));
            Assert.Equal(ErrorCode.PasswordsDontMatch, ValidationUtil.ValidatePassword("abc", "abd"));
            Assert.Equal(ErrorCode.PasswordTooShort, ValidationUtil.ValidatePassword("abc", "abc"));
            Assert.Equal(ErrorCode.UserNameTooShort, ValidationUtil.ValidateUserName("ann"));
        }
    }
}
