using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;

namespace galnerix.Fingerprint
{
    /// <summary>
    /// This class is an 8 bit per pixel (256 grayscales) image class, used for image processing.
    /// </summary>
    internal class GreyscaleImage : IDisposable
    {
        /// <summary>
        /// Indicates whether or not a dispose has been called on the class
        /// </summary>
        private bool _disposed = false;
        /// <summary>
        /// The width of the image
        /// </summary>
        protected int _width;
        /// <summary>
        /// The height of the image
        /// </summary>
        protected int _height;
        /// <summary>
        /// The image raster.  In a 8bpp bitmap image, there are 256 different possible gray scales.
        /// This class assumes the image is an 8bpp bitmap, 256 pixels need to be defined, or Red, Green, and Blue
        /// values averaged to VaL;
        /// </summary>
        protected byte[] _pixels;

        /// <summary>
        /// Gets the width of the image.
        /// </summary>
        public int Width
        {
            get
            {
                return _width;
            }
        }
        /// <summary>
        /// Gets the height of the image
        /// </summary>
        public int Height
        {
            get
            {
                return _height;
            }
        }
        /// <summary>
        /// Gets and sets the values for each pixel in an array.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// Thrown when the passed in array is not equal to the image size.  For example,
        /// the passed in array will be Width*Height in size.
        /// </exception>
        public byte[] Pixels
        {
            get
            {
                // This returns the internal array itself, so writes to it change the image
                // directly.
                return _pixels;
            }
            set
            {
                // This copies into the existing buffer. A longer array throws, and a shorter one
                // leaves the trailing pixels unchanged.
                value.CopyTo(_pixels, 0);
            }
        }

        /// <summary>
        /// Constructor with no parameters for creating an empty image.
        /// </summary>
        internal GreyscaleImage()
        {
        }
        /// <summary>
        /// Copy constructor.  Copies an existing image, Making a new instance of the greyscale image.
        /// </summary>
        /// <param name="source">
        /// The source to copy to this grayscale image.
        /// </param>
        internal GreyscaleImage(GreyscaleImage source)
        {
            _width = source._width;
            _height = source._height;
            // Deep copy, so later changes to either image do not affect the other.
            _pixels = new byte[_height * _width];
            source._pixels.CopyTo(_pixels, 0);
        }
        /// <summary>
        /// Constructor for creating an emptry image with specified height and width.
        /// </summary>
        /// <param name="width">
        /// The width of the image.
        /// </param>
        /// <param name="height">
        /// The height of the image
        /// </param>
        internal GreyscaleImage(int width, int height)
        {
            // A dimension that is not positive stays 0, and in that case no pixel buffer is
            // allocated.
            if (height > 0)
            {
                _height = height;
            }
            if (width > 0)
            {
                _width = width;
            }
            if (_height != 0 && _width != 0)
            {
                _pixels = new byte[height * width];
            }
        }
        /// <summary>
        /// Constructor for Creating a Greyscale image out of a .NET Framework Bitmap.  All Bitmaps will be converted
        /// to an 8bpp indexed image with a greyscale color palette.
        /// </summary>
        /// <param name="bitmap">
        /// The .NET Bitmap to convert.
        /// </param>
        internal unsafe GreyscaleImage(Bitmap bitmap)
        {
            Bitmap dataBitmap;
            // An image that is already 8bpp indexed is read as it is, and its bytes are taken as
            // grey levels whatever palette it carries.
            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
            { //convert all others to an 8bpp indexed image
                dataBitmap = ConvertTo8BppIndexed(bitmap);
            }
            else
            {
                dataBitmap = bitmap;
            }

            _width = dataBitmap.Width;
            _height = dataBitmap.Height;

            Rectangle r = new Rectangle(0, 0, _width, _height);

            BitmapData bitmapData =
                dataBitmap.LockBits(r, ImageLockMode.ReadOnly, PixelFormat.Format8bppIndexed);

            _pixels = new byte[_height * _width];  //8 bit per pixel.

            byte *ptr = (byte *)(void *) bitmapData.Scan0;

            int index = 0;
            // Stride is the padded length of one row in bytes, so it can exceed the width. For
            // example, a width of 101 with a stride of 104 leaves 3 padding bytes to skip after
            // every row.
            int deltaStride = bitmapData.Stride - _width;

            for (int i = 0; i < _height; i++)
            {
                for (int j = 0; j < _width; j++)
                {
                 _pixels[index++]= *ptr++;   
                }
                // Skip the row padding so that _pixels stays tightly packed, row after row, with
                // no gaps.
                ptr += deltaStride;
            }
            dataBitmap.UnlockBits(bitmapData);
            if (dataBitmap != bitmap)
            {
                dataBitmap.Dispose();
            }
        }
        #region Disposal
        /// <summary>
        /// Public method for disposing of an image and releasing memory.
        /// Although GreyscaleImage objects can be garbage collected, images are usually
        /// large and use alot of memory.  This class should be used within a using statement to ensure
        /// that it is disposed of.
        /// </summary>
        public void Dispose() 
        { 
            Dispose(true); 
            GC.SuppressFinalize(this); 
        }
        /// <summary>
        /// Protected method with a flag to indicate if this instance is being disposed of.
        /// If so, all resource usage is cleared up.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing) 
        { 
            // Only the flag is set, because the pixels are a managed array that the collector
            // reclaims.
            if(!_disposed)
            {
                _disposed = true;
            }
        }
        /// <summary>
        /// Background destructor called when an image is eligible for garbage collection.
        /// </summary>
        ~GreyscaleImage()
        { 
            Dispose(false); 
        }
        #endregion
        /// <summary>
        /// Static creator method for making a Greyscale image out of a file.  Must be a valid image file.
        /// </summary>
        /// <param name="imagePath">
        /// The path to the image file.
        /// </param>
        /// <returns>
        /// A pointer to a new greyscale image.
        /// </returns>
        internal static GreyscaleImage FromFile(string imagePath)
        {
            // The cast throws if the file loads as an image that is not a bitmap, such as a
            // metafile.
            Bitmap b = (Bitmap)Bitmap.FromFile(imagePath);
            GreyscaleImage image = new GreyscaleImage(b);
            b.Dispose();
            return image;

        }
        /// <summary>
        /// Method for saving the Greyscale bitmap. Saved value will be of type .png
        /// </summary>
        /// <param name="filename"></param>
        internal void Save(string filename)
        {
            Bitmap b = this.GetBitmap();
            // With no format given, an in-memory bitmap is saved as PNG whatever the file
            // extension is.
            b.Save(filename);
            b.Dispose();
        }
        /// <summary>
        /// Gets the .NET Bitmap from the image.
        /// Bitmap is an 8bpp indexed greyscale.
        /// </summary>
        /// <returns>
        /// A .NET Bitmap object created from this image.
        /// </returns>
        internal unsafe Bitmap GetBitmap()
        {
            Bitmap b = new Bitmap(_width, _height, PixelFormat.Format8bppIndexed);
            Rectangle r = new Rectangle(0, 0, _width, _height);

            BitmapData bitmapData =
                b.LockBits(r, ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);

            byte *ptr = (byte *) (void *) bitmapData.Scan0;

            int index = 0;
            // The target rows are padded the same way, so the pointer jumps over the padding after
            // writing each row.
            int deltaStride = bitmapData.Stride - _width;

            for (int i = 0; i < _height; i++)
            {
                for (int j = 0; j < _width; j++)
                {

                    *ptr++ = _pixels[index++];
                }
                ptr += deltaStride;
            }
            b.UnlockBits(bitmapData);

            // A new 8bpp bitmap does not start with a greyscale palette, so one is set here to
            // make byte values display as grey levels.
            SetGrayscalePalette(b);

            return b;
        }
        /// <summary>
        /// Method for returning the value of a specific grayscale pixel. Returns 0 if
        /// the specified pixel is outside the bounds of the images.
        /// </summary>
        /// <param name="x"> The X of the point in the image (Width).  Must be greater than 0 and 
        /// less than or equal to this image width.</param>
        /// <param name="y"> The Y value of the point (Height), 
        /// must be greaterthan 0 and less than or equal to this image Height</param>
        /// <returns></returns>
        internal byte GetPixel(int x, int y)
        {
            // Coordinates are zero based. Reads outside the image return 0 (black), so
            // neighbourhood operations near the edges see black borders.
            if ((x >= 0 && x < _width) && (y >= 0 && y < _height))
            {
                // Row-major layout. With a width of 100, the point (3,2) is at index 3 + 2*100 =
                // 203.
                return _pixels[x + (y * _width)];
            }
            else
                return 0;
        }
        /// <summary>
        /// Gets the grayscale value of the pixel at point (x,y)
        /// </summary>
        /// <param name="p">
        /// The point to get the data value at. point must be contained in the image.
        /// </param>
        /// <returns></returns>
        internal byte GetPixel(Point p)
        {
            return GetPixel(p.X, p.Y);
        }
        /// <summary>
        /// Sets the value at position (x,y).
        /// </summary>
        /// <param name="x">
        /// The X location of the pixel.
        /// </param>
        /// <param name="y">
        /// The Y location of the pixel.
        /// </param>
        /// <param name="value">
        /// The value to set the pixel to.
        /// </param>
        /// <remarks>
        /// If x and y are outside the boundraries of the image, then no operation is performed and 
        /// this method simply returns.
        /// </remarks>
        internal void SetPixel(int x, int y, byte value)
        {
            // Writes outside the image are silently ignored.
            if ((x >= 0 && x < _width) && (y >= 0 && y < _height))
            {
                _pixels[x + (y * _width)] = value;
            }
        }
        /// <summary>
        /// Point overload with the same bounds rule as SetPixel(x, y).
        /// </summary>
        internal void SetPixel(Point p, byte value)
        {
            SetPixel(p.X, p.Y, value);
        }
        /// <summary>
        /// Helper method for converting any .NET Bitmap to a 8bpp Indexed bitmap.  Greyscale properties
        /// of the image will be retained, as far as possible.
        /// </summary>
        /// <param name="Bmp">
        /// The bitmap to convert.
        /// </param>
        internal static Bitmap ConvertTo8BppIndexed(Bitmap Bmp)
        {
            if (Bmp.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                bool converted = false;
                byte[] bitmapData = new byte[(Bmp.Width * Bmp.Height)];
                BitmapData sourceImage =
                    Bmp.LockBits(new Rectangle(0, 0, Bmp.Width, Bmp.Height), ImageLockMode.ReadOnly, Bmp.PixelFormat);
                byte[] data;
                switch (Bmp.PixelFormat)
                {
                    case PixelFormat.Format24bppRgb:
                        data = new byte[sourceImage.Stride * Bmp.Height];    //there are 3 bytes in each pixel, rows padded to the stride
                        System.Runtime.InteropServices.Marshal.Copy(sourceImage.Scan0, data, 0, data.Length);
                        for (int i = 0; i < bitmapData.Length; i++)
                        {
                            // Plain mean of the three colour bytes, so their order in memory does
                            // not matter. The sum is an int of at most 765 and the division
                            // truncates, for example (255+255+254)/3 = 254.
                            int p = (i / Bmp.Width) * sourceImage.Stride + (i % Bmp.Width) * 3;
                            bitmapData[i] = (byte)((data[p] + data[p + 1] + data[p + 2]) / 3);
                        }
                        converted = true;
                        break;
                    case PixelFormat.Format32bppRgb:
                        data = new byte[Bmp.Width * Bmp.Height * 4]; //there are 4 bytes in each pixel
                        System.Runtime.InteropServices.Marshal.Copy(sourceImage.Scan0, data, 0, data.Length);
                        for (int i = 0; i < bitmapData.Length; i++)
                        {
                            bitmapData[i] = (byte)((data[i * 4] + data[i * 4 + 1] + data[i * 4 + 2]) / 3);
                        }
                        converted = true;
                        break;
                    case PixelFormat.Format32bppArgb:
                    case PixelFormat.Format32bppPArgb: //there are 4 bytes in each pixel, the last in memory is alpha
                        data = new byte[Bmp.Width * Bmp.Height * 4]; 
                        System.Runtime.InteropServices.Marshal.Copy(sourceImage.Scan0, data, 0, data.Length);
                        for (int i = 0; i < bitmapData.Length; i++)
                        {
                            // Only the first three bytes of each pixel are averaged.
                            bitmapData[i] = (byte)(  //skip the alpha byte but grab the rest and average
                                (data[i*4] + data[i*4+1] + data[i*4+2])/3);
                        }
                        converted = true;
                        break;
                }
                // Unlocking happens before the branch, so the source stays usable even when the
                // format is rejected below.
                Bmp.UnlockBits(sourceImage);
                if (converted)
                {
                    Bitmap newBitmap = new Bitmap(Bmp.Width, Bmp.Height, PixelFormat.Format8bppIndexed);
                    BitmapData targetImage =
                        newBitmap.LockBits(new Rectangle(0, 0, newBitmap.Width, newBitmap.Height),
                        ImageLockMode.WriteOnly, newBitmap.PixelFormat);
                    // One row at a time, since the 8bpp rows are padded to the stride too.
                    for (int y = 0; y < newBitmap.Height; y++)
                        System.Runtime.InteropServices.Marshal.Copy(bitmapData, y * newBitmap.Width, targetImage.Scan0 + y * targetImage.Stride, newBitmap.Width);
                    newBitmap.UnlockBits(targetImage);
                    SetGrayscalePalette(newBitmap);
                    Bmp = newBitmap;
                }
                else
                {
                    // Any other source format, for example 16bpp or 1bpp, is rejected.
                    throw new ArgumentException("Unsupported bitmap format");
                }
            }
            // An input that is already 8bpp indexed comes back as the same instance; otherwise a
            // new bitmap is returned.
            return Bmp;
        }
        /// <summary>
        /// Function that sets a greyscale color pallette on an 8bpp indexed bitmap.
        /// </summary>
        /// <param name="bmp"></param>
        internal static void  SetGrayscalePalette(Bitmap bmp)
        {
            if (bmp.PixelFormat != PixelFormat.Format8bppIndexed)
            {
                throw new ArgumentException();
            }
            // Bitmap.Palette returns a copy, so the edited entries only take effect once the
            // palette is assigned back below.
            ColorPalette  pal= bmp.Palette;
            for (int i = 0; i < 256; i++)
            {
                // Index i maps to grey level i, so a stored byte value is the grey value itself.
                pal.Entries[i] = Color.FromArgb(i, i, i);
            }
            bmp.Palette = pal;
        }
        /// <summary>
        /// Calculates the mean (aka average) of the image.
        /// </summary>
        /// <returns>
        /// The mean grayscale value of all pixels.
        /// </returns>
        internal static double GetMean(byte[] data, int size)
        {
            // The sum is held in a double. A size of 0 gives 0/0, which is NaN, and a size larger
            // than data throws.
            double mean = 0;
            int i;
            for (i = 0; i < size; i++)
            {
                mean += data[i];
            }
            // Example: {10,20,30} gives 60/3 = 20.
            return (mean/size);
        }
        /// <summary>
        /// Retrieves the variance of the gray levels as a double.
        /// </summary>
        /// <returns></returns>
        internal static double GetVariance(byte[] data, int size)
        {
            byte pixelValue;
            double mean, variance=0;
            mean = GetMean(data, size);
            int i;
            for (i=0; i < size; i++)
            {
                pixelValue = data[i];
                // Each square is at most 255*255 = 65025 as an int before it is added to the
                // double, so it cannot overflow.
                variance += pixelValue * pixelValue;
            }
            // Population variance computed as the mean of the squares minus the square of the
            // mean. For {10,20,30}: 1400/3 - 400 ≈ 66.67.
            return variance / size - mean * mean;
        }
    }
}
