/*
 * Unit checks of helpers that run without launching the app. They cover size strings, item icons
 * from MIME types or extensions, the placing of CustomListview cells by index, and the Length and
 * Position of the progress streams. Rows gives the test access to SetupContent.
 */
using System.IO;
using CloudMaster.Customs;
using CloudMaster.Droid.CloudService;
using Xamarin.Forms;
using Xunit;

namespace CloudMaster.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Size_strings_take_the_next_unit_past_1024()
        {
            // 1024 stays in bytes, while 1025 becomes "1.0kB", so the unit changes only above
            // 1024.
            Assert.Equal("1024Bytes", HomePage.GetSizeString(1024));
            Assert.Equal("1.0kB", HomePage.GetSizeString(1025));
            Assert.Equal("1.5kB", HomePage.GetSizeString(1536));
            Assert.Equal("2GB", HomePage.GetSizeString(2L << 30));
            // 1 << 50 is 1024 TB, and TB is the largest unit used.
            Assert.Equal("1024TB", HomePage.GetSizeString(1L << 50));
            // MainPage's version follows the same rules.
            Assert.Equal("1024Bytes", MainPage.getSizeString(1024));
            Assert.Equal("1.5kB", MainPage.getSizeString(1536));
            Assert.Equal("3TB", MainPage.getSizeString(3L << 40));
            Assert.Equal("1024TB", MainPage.getSizeString(1L << 50));
        }

        [Fact]
        public void Item_types_come_from_the_mime_type_or_the_extension_through_the_mime_list()
        {
            // "folder" is matched as a whole, other types by their top-level part, and anything
            // else maps to unknown.
            Assert.Equal("folder.png", MainPage.GetItemType("folder"));
            Assert.Equal("image.png", MainPage.GetItemType("image/jpeg"));
            Assert.Equal("audio.png", MainPage.GetItemType("audio/mpeg"));
            Assert.Equal("video.png", MainPage.GetItemType("video/mp4"));
            Assert.Equal("text.png", MainPage.GetItemType("text/plain"));
            Assert.Equal("unknown.png", MainPage.GetItemType("application/pdf"));
            // With true, the argument is an extension, first mapped to a MIME type through the
            // list.
            Assert.Equal("image.png", MainPage.GetItemType("jpg", true));
            Assert.Equal("video.png", MainPage.GetItemType("3gp", true));
            Assert.Equal("unknown.png", MainPage.GetItemType("zzz", true));
            Assert.Equal("application/pdf", MainPage.GetTypeFromFile("pdf"));
        }

        /// <summary>
        /// Exposes SetupContent so the test can make cells at chosen indexes.
        /// </summary>
        class Rows : CustomListview
        {
            public void Make(Cell cell, int index) => SetupContent(cell, index);
        }

        [Fact]
        public void Cells_made_out_of_order_keep_their_items_places()
        {
            var list = new Rows();
            Cell first = new ViewCell(), third = new ViewCell(), sixth = new ViewCell();
            // Cells are made for indexes 0, 5 and 2 in that order.
            list.Make(first, 0);
            list.Make(sixth, 5);
            list.Make(third, 2);
            // Each cell must sit at its own index in CellList whatever the order it was made in.
            Assert.Same(first, list.CellList[0]);
            Assert.Same(third, list.CellList[2]);
            Assert.Same(sixth, list.CellList[5]);
        }

        [Fact]
        public void Progress_streams_report_the_length_and_position_of_what_they_read()
        {
            // The upload stream takes its length from the stream it wraps.
            var upload = new StreamProgress(new MemoryStream(new byte[5000]), new Dep());
            // The download stream is given its length of 3000 explicitly.
            var download = new DownLoadFileProgress(new MemoryStream(new byte[3000]), new Dep(), 3000);
            Assert.Equal(5000, upload.Length);
            Assert.Equal(3000, download.Length);
            // Copying to the end must move the position to 5000.
            upload.CopyToAsync(new MemoryStream()).Wait();
            // One read of 1000 bytes must move the position to 1000.
            download.Read(new byte[1000], 0, 1000);
            Assert.Equal(5000, upload.Position);
            Assert.Equal(1000, download.Position);
        }
    }
}
