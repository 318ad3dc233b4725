/*
 * Loads one image from a file or a stream, scales it, and writes the result to a file or a stream.
 * Resize keeps the source format, sending GIF and PNG through ResizeIndexed and every other format
 * through ResizeRgb. ResizeToJpeg always uses the 24-bit path, while ResizeToGif and ResizeToPng
 * use the indexed one. Each resize fills m_ScaledBitmap, and the following Save writes it out and
 * disposes it, so every public call builds a fresh scaled bitmap from the same source. Calls that
 * take a percentage fix only the width and let the height follow the aspect ratio.
 */
namespace Coding4Fun.Web.Gallery.Utils
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.IO;

    /// <summary>
    /// Holds the decoded source for its whole lifetime, so one instance can produce several sizes
    /// of the same image.
    /// </summary>
    public class ImageResizer
    {
        /// <summary>
        /// Output of the most recent resize; every Save disposes it after writing.
        /// </summary>
        private Bitmap m_ScaledBitmap;
        private Bitmap m_SourceBitmap;
        /// <summary>
        /// The format the source was decoded from, taken from RawFormat. Resize compares it with
        /// Gif and Png to choose a path and uses it again when saving.
        /// </summary>
        private ImageFormat m_ImageFormat;

        public ImageResizer( string filename )
        {
            if( !File.Exists( filename ) )
                throw new FileNotFoundException( "Cannot use \"" + filename + "\". File not found." );

            // GDI+ keeps the file locked while a Bitmap made from it is alive, so the file stays
            // in use until Dispose.
            m_SourceBitmap = new Bitmap( filename );
            m_ImageFormat = m_SourceBitmap.RawFormat;
        }

        public ImageResizer( Stream stream )
        {
            // GDI+ reads from the stream for the whole life of the Bitmap, so the caller must keep
            // the stream open until this object is finished.
            m_SourceBitmap = new Bitmap( stream );
            m_ImageFormat = m_SourceBitmap.RawFormat;
        }

        #region ResizeIndexed

        /// <summary>
        /// When one dimension is 0 or less, it is derived from the aspect ratio. For an 800x600
        /// source with width 200, height = 200*600/800 = 150. When both are, the source size is kept.
        /// </summary>
        private void ResizeIndexed( int width, int height )
        {
            // The checks run width first; when both values are positive none applies, and the
            // given size is used even if it changes the aspect ratio. Integer division truncates,
            // so a width of 333 from a 1000x750 source gives 333*750/1000 = 249.
            if( width != 0 && height <= 0 )
            {
                height = Math.Abs( width * m_SourceBitmap.Height / m_SourceBitmap.Width );
            }
            else if( width <= 0 && height != 0 )
            {
                width = Math.Abs( height * m_SourceBitmap.Width / m_SourceBitmap.Height );
            }
            else if( width <= 0 && height <= 0 )
            {
                width = m_SourceBitmap.Width;
                height = m_SourceBitmap.Height;
            }

            // Only 8-bit palette images are copied by hand into a bitmap with the same pixel
            // format and palette. This way each output byte stays a valid index into that palette.
            if( m_SourceBitmap.PixelFormat == PixelFormat.Format8bppIndexed )
            {
                m_ScaledBitmap = new Bitmap( width, height, m_SourceBitmap.PixelFormat );
                // Sharing the palette makes each copied byte map to the same colour it had in the
                // source.
                m_ScaledBitmap.Palette = m_SourceBitmap.Palette;

                // The target is locked before the source. The nested finally blocks unlock each
                // bitmap even if the copy throws partway.
                BitmapData targetData =
                    m_ScaledBitmap.LockBits( new Rectangle( 0, 0, m_ScaledBitmap.Width, m_ScaledBitmap.Height ), ImageLockMode.WriteOnly,
                                            m_ScaledBitmap.PixelFormat );

                try
                {
                    BitmapData sourceData =
                        m_SourceBitmap.LockBits( new Rectangle( 0, 0, m_SourceBitmap.Width, m_SourceBitmap.Height ), ImageLockMode.ReadOnly,
                                                m_SourceBitmap.PixelFormat );
                    try
                    {
                        unsafe
                        {
                            byte* pSourcePixel;
                            byte* pTargetPixel;

                            // Each axis has its own ratio. For 800x600 scaled to 200x300, the
                            // ratios are 4 and 2, and target pixel (10,5) reads source pixel (40,10).
                            float xRatio = (float) m_SourceBitmap.Width/m_ScaledBitmap.Width;
                            float yRatio = (float) m_SourceBitmap.Height/m_ScaledBitmap.Height;

                            for( int y = 0; y < m_ScaledBitmap.Height; y++ )
                            {
                                // Each row starts at Scan0 plus Stride times y, because rows may
                                // be padded past the pixel width. The pointer is therefore reset
                                // for every row rather than continued from the previous row.
                                pTargetPixel = (byte*) targetData.Scan0;
                                pTargetPixel += targetData.Stride*y;

                                for( int x = 0; x < m_ScaledBitmap.Width; x++ )
                                {
                                    pSourcePixel = (byte*) sourceData.Scan0;
                                    // This is nearest-neighbour sampling, where the scaled
                                    // coordinate is truncated. With a ratio of 2.5, target x = 3
                                    // reads source x = 7.
                                    pSourcePixel += sourceData.Stride*(int) (y*yRatio);
                                    pSourcePixel += (int) (x*xRatio);

                                    *pTargetPixel = *pSourcePixel;
                                    pTargetPixel++;
                                }
                            }
                        }
                    }
                    finally
                    {
                        m_SourceBitmap.UnlockBits( sourceData );
                    }
                }
                finally
                {
                    m_ScaledBitmap.UnlockBits( targetData );
                }
            }
            else
            {
                // Sources in any other pixel format, such as a 24-bit PNG, are scaled by
                // GetThumbnailImage instead.
                m_ScaledBitmap = (Bitmap) m_SourceBitmap.GetThumbnailImage( width, height, null, IntPtr.Zero );
            }
        }

        #endregion

        #region ResizeRGB

        /// <summary>
        /// The dimension rules are the same as in ResizeIndexed: any value of 0 or less counts as
        /// missing.
        /// </summary>
        private void ResizeRgb( int width, int height )
        {
            if( width != 0 && height <= 0 )
            {
                height = Math.Abs( width * m_SourceBitmap.Height / m_SourceBitmap.Width );
            }
            else if( width <= 0 && height != 0 )
            {
                width = Math.Abs( height * m_SourceBitmap.Width / m_SourceBitmap.Height );
            }
            else if( width <= 0 && height <= 0 )
            {
                width = m_SourceBitmap.Width;
                height = m_SourceBitmap.Height;
            }

            // Output is always 24-bit RGB whatever the source format, so the result has no alpha
            // channel.
            m_ScaledBitmap = new Bitmap( width, height, PixelFormat.Format24bppRgb );
            var scaledRectangle = new Rectangle( 0, 0, width, height );
            Graphics gphs = Graphics.FromImage( m_ScaledBitmap );
            // DrawImage maps the whole source rectangle onto the full target with bicubic
            // interpolation, so the image stretches if the new size changes the ratio.
            gphs.InterpolationMode = InterpolationMode.HighQualityBicubic;
            gphs.SmoothingMode = SmoothingMode.AntiAlias;
            gphs.DrawImage( m_SourceBitmap, scaledRectangle, 0, 0, m_SourceBitmap.Width, m_SourceBitmap.Height, GraphicsUnit.Pixel, null );
            gphs.Dispose();

            // Metadata items, such as EXIF tags, are copied one by one so that they are kept in
            // the saved file.
            foreach( PropertyItem pi in m_SourceBitmap.PropertyItems )
            {
                m_ScaledBitmap.SetPropertyItem( pi );
            }
        }

        #endregion

        #region Other Private Functions

        /// <summary>
        /// Builds the single-entry parameter set the JPEG encoder reads its quality from. Passing a
        /// long selects the long-valued EncoderParameter constructor.
        /// </summary>
        private EncoderParameters FillEncoderParameters( long jpegQuality )
        {
            var encoderParameters = new EncoderParameters( 1 );
            encoderParameters.Param[ 0 ] = new EncoderParameter( Encoder.Quality, jpegQuality );
            return encoderParameters;
        }

        private ImageCodecInfo GetImageEncoder( string mimeType )
        {
            // Compares the MIME types with both sides upper-cased, so case does not matter.
            // Returns null when no installed encoder has that type.
            ImageCodecInfo[] ImgEncoders = ImageCodecInfo.GetImageEncoders();
            for( int i = 0; i < ImgEncoders.Length; i++ )
            {
                if( ImgEncoders[ i ].MimeType.ToUpper() == mimeType.ToUpper() )
                    return ImgEncoders[ i ];
            }

            return null;
        }

        #endregion

        #region Saving

        #region Saving File

        /// <summary>
        /// Writes the scaled bitmap and then disposes it, so m_ScaledBitmap must not be used after
        /// any Save; the next resize creates a new one.
        /// </summary>
        private void Save( string fileName, ImageFormat format )
        {
            m_ScaledBitmap.Save( fileName, format );

            m_ScaledBitmap.Dispose();
        }

        private void Save( string fileName, ImageFormat format, long jpegQuality )
        {
            // Non-JPEG formats take no quality setting and fall back to the plain save.
            if( format != ImageFormat.Jpeg )
            {
                Save( fileName, format );
                return;
            }

            // A quality setting requires the codec object itself rather than an ImageFormat, which
            // is why the JPEG encoder is looked up by MIME type.
            ImageCodecInfo encoder = GetImageEncoder( "image/jpeg" );
            EncoderParameters parameters =
                FillEncoderParameters( jpegQuality );

            m_ScaledBitmap.Save( fileName, encoder, parameters );

            m_ScaledBitmap.Dispose();
        }

        #endregion

        #region Saving Stream

        /// <summary>
        /// The stream receives the encoded image and then the scaled bitmap is disposed. The stream
        /// itself is left open.
        /// </summary>
        private void Save( Stream stream, ImageFormat format )
        {
            m_ScaledBitmap.Save( stream, format );

            m_ScaledBitmap.Dispose();
        }

        private void Save( Stream stream, ImageFormat format, long jpegQuality )
        {
            if( format != ImageFormat.Jpeg ) return;

            ImageCodecInfo encoder = GetImageEncoder( "image/jpeg" );
            EncoderParameters parameters = FillEncoderParameters( jpegQuality );

            m_ScaledBitmap.Save( stream, encoder, parameters );

            m_ScaledBitmap.Dispose();
        }

        #endregion

        #endregion

        #region Original Format

        #region Resizing to File

        /// <summary>
        /// Only the width comes from the percentage; the height of 0 makes the resize derive it
        /// from the aspect ratio. For example, 50% of 800x600 gives a width of 400 and a height of
        /// 400*600/800 = 300.
        /// </summary>
        public void Resize( int percentage, string filename )
        {
            // GIF and PNG sources take the indexed path, which keeps 8-bit palettes. All other
            // formats are redrawn as 24-bit RGB.
            if( m_ImageFormat.Equals( ImageFormat.Gif ) || m_ImageFormat.Equals( ImageFormat.Png ) )
                ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            else
                ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );

            // The result is saved in the format the source was read in.
            Save( filename, m_ImageFormat );
        }

        /// <summary>
        /// Either dimension may be 0 or less, in which case it is derived from the other.
        /// </summary>
        public void Resize( int width, int height, string filename )
        {
            if( m_ImageFormat.Equals( ImageFormat.Gif ) || m_ImageFormat.Equals( ImageFormat.Png ) )
                ResizeIndexed( width, height );
            else
                ResizeRgb( width, height );

            Save( filename, m_ImageFormat );
        }

        #endregion

        #region Resizing to Stream

        /// <summary>
        /// Works like the file version, but writes the encoded bytes to the caller's stream.
        /// </summary>
        public void Resize( int percentage, Stream stream )
        {
            if( m_ImageFormat.Equals( ImageFormat.Gif ) || m_ImageFormat.Equals( ImageFormat.Png ) )
                ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            else
                ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );

            Save( stream, m_ImageFormat );
        }

        public void Resize( int width, int height, Stream stream )
        {
            if( m_ImageFormat.Equals( ImageFormat.Gif ) || m_ImageFormat.Equals( ImageFormat.Png ) )
                ResizeIndexed( width, height );
            else
                ResizeRgb( width, height );

            Save( stream, m_ImageFormat );
        }

        #endregion

        #endregion

        #region Save as Jpeg

        #region ResizingToJpeg to File

        /// <summary>
        /// JPEG output always goes through the 24-bit RGB path, whatever the source format.
        /// </summary>
        public void ResizeToJpeg( int percentage, string filename )
        {
            ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( filename, ImageFormat.Jpeg );
        }

        public void ResizeToJpeg( int width, int height, string filename )
        {
            ResizeRgb( width, height );
            Save( filename, ImageFormat.Jpeg );
        }

        #endregion

        #region ResizingToJpeg to Stream

        public void ResizeToJpeg( int percentage, Stream stream )
        {
            ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( stream, ImageFormat.Jpeg );
        }

        public void ResizeToJpeg( int width, int height, Stream stream )
        {
            ResizeRgb( width, height );
            Save( stream, ImageFormat.Jpeg );
        }

        #endregion

        #endregion

        #region Save as Jpeg with Custom Quality

        #region ResizingToJpeg to File

        /// <summary>
        /// jpegQuality is passed unchanged to the JPEG encoder's quality parameter.
        /// </summary>
        public void ResizeToJpeg( int percentage, string filename, long jpegQuality )
        {
            ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( filename, ImageFormat.Jpeg, jpegQuality );
        }

        /// <summary>
        /// In the size overloads the quality comes before the destination, while in the percentage
        /// overloads it comes after.
        /// </summary>
        public void ResizeToJpeg( int width, int height, long jpegQuality, string filename )
        {
            ResizeRgb( width, height );
            Save( filename, ImageFormat.Jpeg, jpegQuality );
        }

        #endregion

        #region ResizingToJpeg to Stream

        public void ResizeToJpeg( int percentage, Stream stream, long jpegQuality )
        {
            ResizeRgb( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( stream, ImageFormat.Jpeg, jpegQuality );
        }

        public void ResizeToJpeg( int width, int height, long jpegQuality, Stream stream )
        {
            ResizeRgb( width, height );
            Save( stream, ImageFormat.Jpeg, jpegQuality );
        }

        #endregion

        #endregion

        #region Save as Gif

        #region ResizingToGif to File

        /// <summary>
        /// GIF output uses the indexed path: an 8-bit palette source keeps its palette, and any
        /// other source is scaled by GetThumbnailImage before GDI+ encodes the GIF.
        /// </summary>
        public void ResizeToGif( int percentage, string filename )
        {
            ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( filename, ImageFormat.Gif );
        }

        public void ResizeToGif( int width, int height, string filename )
        {
            ResizeIndexed( width, height );
            Save( filename, ImageFormat.Gif );
        }

        #endregion

        #region ResizingToGif to Stream

        public void ResizeToGif( int percentage, Stream stream )
        {
            ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( stream, ImageFormat.Gif );
        }

        public void ResizeToGif( int width, int height, Stream stream )
        {
            ResizeIndexed( width, height );
            Save( stream, ImageFormat.Gif );
        }

        #endregion

        #endregion

        #region Save as Png

        #region ResizingToPng to File

        /// <summary>
        /// PNG output goes through the same indexed path as GIF, so only 8-bit palette sources are
        /// copied pixel by pixel.
        /// </summary>
        public void ResizeToPng( int percentage, string filename )
        {
            ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( filename, ImageFormat.Png );
        }

        public void ResizeToPng( int width, int height, string filename )
        {
            ResizeIndexed( width, height );
            Save( filename, ImageFormat.Png );
        }

        #endregion

        #region ResizingToPng to Stream

        public void ResizeToPng( int percentage, Stream stream )
        {
            ResizeIndexed( m_SourceBitmap.Width * percentage / 100, 0 );
            Save( stream, ImageFormat.Png );
        }

        public void ResizeToPng( int width, int height, Stream stream )
        {
            ResizeIndexed( width, height );
            Save( stream, ImageFormat.Png );
        }

        #endregion

        #endregion

        /// <summary>
        /// Releasing the source bitmap also releases the hold GDI+ keeps on the file or stream it
        /// came from.
        /// </summary>
        public void Dispose()
        {
            if( m_SourceBitmap != null )
                m_SourceBitmap.Dispose();

            if( m_ScaledBitmap != null )
                m_ScaledBitmap.Dispose();
        }
    }
}
