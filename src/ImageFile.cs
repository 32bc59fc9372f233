/*
 * Loads an image's bytes from disk into memory and copies them into a package part when written.
 * EPUBDocument lists every image with the fixed image/jpeg type.
 */
using System;
using System.IO.Packaging;
using System.IO;

namespace EPUBMaker
{
    public class ImageFile:FileElement
    {
        public const string MediaType = "image/jpeg";
        Byte[] FileBuffer;

        public ImageFile(String name):base(name)
        {

        }

        /// <summary>
        /// Returns false on any exception, such as a missing file, and leaves the buffer unchanged.
        /// A successful load is needed before writing, since FileBuffer is set only here.
        /// </summary>
        public Boolean InitFromFile(String filename)
        {
            try
            {
                using FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read);
                FileBuffer = new Byte[fs.Length];
                fs.Read(FileBuffer, 0, (int)fs.Length);
                return true;
            }
            catch(Exception)
            {
                return false;
            }
        }

        public override void WriteToPackage(String mPath, Package package)
        {
            Uri mUri = PackUriHelper.CreatePartUri(new Uri(mPath + "/" + Name, UriKind.Relative));
            PackagePart mPart = package.CreatePart(mUri, "text/plain", CompressionOption.Maximum);

            mPart.GetStream().Write(FileBuffer, 0, FileBuffer.Length);
        }
    }
}
