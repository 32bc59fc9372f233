/*
 * Holds a stylesheet as a string and writes it into the package as a single part under the
 * directory path it is given.
 */
using System;
using System.Text;
using System.IO.Packaging;

namespace EPUBMaker
{
    public class CSSFile:FileElement
    {
        public const String MediaType = "text/css";

        String content = String.Empty;

        public CSSFile(String name):base(name)
        {

        }

        public void SetStyleSheet(String style)
        {
            // Replaces the whole stylesheet. Until this runs, the part is written empty.
            content = style;
        }

        public override void WriteToPackage(String mPath, Package package)
        {
            Uri mUri = PackUriHelper.CreatePartUri(new Uri(mPath + "/" + Name, UriKind.Relative));
            PackagePart mPart = package.CreatePart(mUri, "text/plain", CompressionOption.Maximum);

            // Encoding.GetBytes adds no byte-order mark, so the part holds only the UTF-8 text.
            Byte[] mBuffer = Encoding.UTF8.GetBytes(content);
            mPart.GetStream().Write(mBuffer, 0, mBuffer.Length);
        }
    }
}
