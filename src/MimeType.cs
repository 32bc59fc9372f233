/*
 * Writes the fixed mimetype part, whose content is application/epub+zip. The part is stored
 * uncompressed, as the EPUB container format expects, so readers can check it without inflating
 * anything.
 */
using System;
using System.Text;
using System.IO.Packaging;

namespace EPUBMaker
{
    public class MimeType:FileElement
    {
        public const string MediaType = "text/plain";

        public MimeType():base("mimetype")
        {
        }

        public override void WriteToPackage(String mPath, Package package)
        {
            Uri mUri = PackUriHelper.CreatePartUri(new Uri(mPath + "/" + Name, UriKind.Relative));
            PackagePart mPart = package.CreatePart(mUri, MediaType, CompressionOption.NotCompressed);

            Byte[] mBuffer=Encoding.UTF8.GetBytes("application/epub+zip");

            mPart.GetStream().Write(mBuffer, 0, mBuffer.Length);
        }
    }
}
