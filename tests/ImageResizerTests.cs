/*
 * Tests ImageResizer against a 400x200 JPEG that the constructor writes into a new temporary
 * directory, which Dispose deletes. xUnit builds a new instance for each test, so each test gets
 * its own source image and directory. The tests check the format and pixel size of resized output
 * written to files and to streams. They also cover the aspect rule when one side is missing,
 * transparency and palette colours on GIF and PNG sources, and the error for a missing source
 * file.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Coding4Fun.Web.Gallery.Utils;
using Xunit;

namespace Coding4Fun.Web.Tests
{
    public class ImageResizerTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix gives every test instance its own directory, so file names such as s.jpg
        /// never clash between runs or between theory cases.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "resizer" + Guid.NewGuid().ToString("N"));
        readonly string m_Source;

        public ImageResizerTests()
        {
            Directory.CreateDirectory(m_Dir);
            m_Source = Path.Combine(m_Dir, "source.jpg");
            // A 2:1 source makes every expected size a whole number: 50% gives 200x100 and 10%
            // gives 40x20.
            using (var bitmap = new Bitmap(400, 200))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.CornflowerBlue);
                bitmap.Save(m_Source, ImageFormat.Jpeg);
            }
        }

        public void Dispose()
        {
            // Recursive delete removes the source together with every output the test wrote.
            Directory.Delete(m_Dir, true);
        }

        static void AssertImage(Image image, ImageFormat format, int width, int height)
        {
            // The format is compared by its Guid, taken from the data read back, so a wrong
            // encoder fails even when the file extension is right.
            Assert.Equal(format.Guid, image.RawFormat.Guid);
            Assert.Equal(new Size(width, height), image.Size);
        }

        void AssertFile(string file, ImageFormat format, int width, int height)
        {
            // Image.FromFile keeps the file locked until the image is disposed, so the using block
            // frees it before Dispose deletes the directory.
            using (var image = Image.FromFile(file))
                AssertImage(image, format, width, height);
        }

        [Fact]
        public void ResizesByPercentageToEachFormatInAFile()
        {
            string jpeg = Path.Combine(m_Dir, "p.jpg"), gif = Path.Combine(m_Dir, "p.gif"), png = Path.Combine(m_Dir, "p.png"), same = Path.Combine(m_Dir, "same.jpg");
            var resizer = new ImageResizer(m_Source);
            resizer.ResizeToJpeg(50, jpeg);
            resizer.ResizeToGif(25, gif);
            resizer.ResizeToPng(10, png);
            // Resize with no format keeps the source's JPEG format, as the last assertion checks.
            resizer.Resize(50, same);
            resizer.Dispose();
            AssertFile(jpeg, ImageFormat.Jpeg, 200, 100);
            AssertFile(gif, ImageFormat.Gif, 100, 50);
            AssertFile(png, ImageFormat.Png, 40, 20);
            AssertFile(same, ImageFormat.Jpeg, 200, 100);
        }

        /// <summary>
        /// A side of 0 or -1 counts as missing. Width 100 alone gives a height of 100*200/400 = 50,
        /// height 100 alone gives width 200, both missing keeps 400x200, and 30x90 shows that two
        /// given sides ignore the aspect.
        /// </summary>
        [Theory]
        [InlineData(100, 0, 100, 50)]
        [InlineData(100, -1, 100, 50)]
        [InlineData(-1, 100, 200, 100)]
        [InlineData(0, 0, 400, 200)]
        [InlineData(30, 90, 30, 90)]
        public void ResizesBySizeKeepingTheAspectWhenOneSideIsMissing(int width, int height, int expectedWidth, int expectedHeight)
        {
            string jpeg = Path.Combine(m_Dir, "s.jpg"), gif = Path.Combine(m_Dir, "s.gif"), png = Path.Combine(m_Dir, "s.png");
            var resizer = new ImageResizer(m_Source);
            resizer.ResizeToJpeg(width, height, jpeg);
            resizer.ResizeToGif(width, height, gif);
            resizer.ResizeToPng(width, height, png);
            resizer.Dispose();
            AssertFile(jpeg, ImageFormat.Jpeg, expectedWidth, expectedHeight);
            AssertFile(gif, ImageFormat.Gif, expectedWidth, expectedHeight);
            AssertFile(png, ImageFormat.Png, expectedWidth, expectedHeight);
        }

        [Fact]
        public void ResizesToStreams()
        {
            using (var input = File.OpenRead(m_Source))
            {
                var resizer = new ImageResizer(input);
                var streams = new[] { new MemoryStream(), new MemoryStream(), new MemoryStream(), new MemoryStream() };
                // Expected sizes are width 80 giving 80x40, 50% giving 200x100, height 40 giving
                // 80x40, and 25% (with the extra long argument) giving 100x50.
                resizer.ResizeToJpeg(80, -1, streams[0]);
                resizer.ResizeToGif(50, streams[1]);
                resizer.ResizeToPng(-1, 40, streams[2]);
                resizer.ResizeToJpeg(25, streams[3], 90L);
                resizer.Dispose();
                var expected = new[] { Tuple.Create(ImageFormat.Jpeg, 80, 40), Tuple.Create(ImageFormat.Gif, 200, 100), Tuple.Create(ImageFormat.Png, 80, 40), Tuple.Create(ImageFormat.Jpeg, 100, 50) };
                for (int i = 0; i < streams.Length; i++)
                {
                    // Writing leaves each stream positioned at its end, so it is rewound before
                    // decoding.
                    streams[i].Position = 0;
                    using (var image = Image.FromStream(streams[i]))
                        AssertImage(image, expected[i].Item1, expected[i].Item2, expected[i].Item3);
                }
            }
        }

        [Fact]
        public void GifAndPngSourcesTakeTheIndexedPath()
        {
            // A PNG keeps its transparency, which the RGB path drops.
            string png = Path.Combine(m_Dir, "clear.png");
            // A new 32bpp ARGB bitmap starts fully transparent, so pixel (5,5) of the 20x10 result
            // must still have alpha 0.
            using (var bitmap = new Bitmap(40, 20, PixelFormat.Format32bppArgb))
                bitmap.Save(png, ImageFormat.Png);
            var stream = new MemoryStream();
            new ImageResizer(png).Resize(50, stream);
            stream.Position = 0;
            using (var image = new Bitmap(stream))
                Assert.Equal(0, image.GetPixel(5, 5).A);

            // An 8-bit GIF, top half index 0 and bottom half index 1, scaled to another aspect.
            string gif = Path.Combine(m_Dir, "halves.gif");
            using (var bitmap = new Bitmap(40, 20, PixelFormat.Format8bppIndexed))
            {
                ColorPalette palette = bitmap.Palette;
                palette.Entries[0] = Color.Red;
                palette.Entries[1] = Color.Blue;
                bitmap.Palette = palette;
                BitmapData data = bitmap.LockBits(new Rectangle(0, 0, 40, 20), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                // Rows 10 to 19 start at offset Stride*10 and get palette index 1; earlier rows
                // keep 0, the top half.
                byte[] bytes = new byte[data.Stride * 20];
                for (int i = data.Stride * 10; i < bytes.Length; i++)
                    bytes[i] = 1;
                System.Runtime.InteropServices.Marshal.Copy(bytes, 0, data.Scan0, bytes.Length);
                bitmap.UnlockBits(data);
                bitmap.Save(gif, ImageFormat.Gif);
            }
            string scaled = Path.Combine(m_Dir, "scaled.gif");
            // 40x20 scaled to 20x40 doubles the height, so source row 10 lands on output row 20.
            // Rows 19 and 20 must be exactly red and blue, with no blended colour at the border.
            new ImageResizer(gif).ResizeToGif(20, 40, scaled);
            using (var image = new Bitmap(scaled))
            {
                Assert.Equal(Color.Red.ToArgb(), image.GetPixel(0, 19).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(0, 20).ToArgb());
            }
        }

        [Fact]
        public void AMissingFileIsRefused()
        {
            // The constructor itself throws, before any resize is asked for.
            Assert.Throws<FileNotFoundException>(() => new ImageResizer(Path.Combine(m_Dir, "none.jpg")));
        }
    }
}
