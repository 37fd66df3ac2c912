/*
 * Checks the HtmlServer on port 9001 and the copies made by TestFileTransferClass, using files
 * made with Scratch under /html and /user.
 */
using System.IO;
using SimpleWebserver;
using TestFileTransfer;
using Xunit;

namespace Tests
{
    public class WebFileTests
    {
        [Fact]
        public void WebServerServesFilesOfTheHtmlFolderOnly()
        {
            using (var scratch = new Scratch())
            using (new HtmlServer())
            {
                scratch.File("/html/images/web test/page one.txt", "whole file\nsecond line");

                // Spaces go out percent-encoded; the reply body must be the whole file, newline
                // included.
                string found = Scratch.Http(9001, "GET", "/images/web%20test/page%20one.txt");
                Assert.StartsWith("HTTP/1.1 200", found);
                Assert.EndsWith("\r\n\r\nwhole file\nsecond line", found);

                Assert.StartsWith("HTTP/1.1 404", Scratch.Http(9001, "GET", "/images/web%20test/missing.txt"));
                // A path climbing out of /html, written plainly or encoded as %2e%2e, gets 404.
                Assert.StartsWith("HTTP/1.1 404", Scratch.Http(9001, "GET", "/../etc/hostname"));
                Assert.StartsWith("HTTP/1.1 404", Scratch.Http(9001, "GET", "/%2e%2e/etc/hostname"));
                // DELETE gets 400, even for a file that exists.
                Assert.StartsWith("HTTP/1.1 400", Scratch.Http(9001, "DELETE", "/images/web%20test/page%20one.txt"));
            }
        }

        [Fact]
        public void FileTransfersCopyAndReplaceAndReportAMissingSource()
        {
            var log = new StringWriter();
            var console = System.Console.Out;
            // Console output is captured so the copy error message can be checked.
            System.Console.SetOut(log);
            try
            {
                using (var scratch = new Scratch())
                {
                    scratch.File("/user/AudioThemes/Africa_Theme/Africa Forest_SubTheme/Africa Forest.png", "new image");
                    string copy = scratch.File("/html/images/audiothemes/AfricaForest.png", "old image");
                    // Replaces the old AfricaForest.png with the subtheme image; the copy's name
                    // drops the space.
                    TestFileTransferClass.DoFileTransfer();
                    Assert.Equal("new image", File.ReadAllText(copy));

                    // With /user/test.png absent, the simple copy logs an error and makes no
                    // /html/Test.png.
                    TestFileTransferClass.DoFileTransferSimple();
                    Assert.Contains("Error Copying Theme Image File", log.ToString());
                    Assert.False(File.Exists("/html/Test.png"));

                    scratch.File("/user/test.png", "test image");
                    // Track makes Dispose remove the copy that the next call makes.
                    scratch.Track("/html/Test.png");
                    TestFileTransferClass.DoFileTransferSimple();
                    Assert.Equal("test image", File.ReadAllText("/html/Test.png"));
                }
            }
            finally
            {
                System.Console.SetOut(console);
            }
        }
    }
}
