/*
 * Builds the fixed container document once, in the constructor, and saves it as a package part
 * when the tree is written. Its single rootfile entry points readers to OEBPS/content.opf, which
 * is the path where EPUBDocument places the OPFFile.
 */
using System;
using System.Xml;
using System.IO.Packaging;
using System.IO;

namespace EPUBMaker
{
    public class Container:FileElement
    {
        public const string MediaType = "text/xml";
        XmlDocument doc;
        public Container():base("container.xml")
        {
            doc = new XmlDocument();
            // Each child element reuses the root's namespace URI, so the whole document sits in
            // one default namespace with no prefixes.
            XmlElement container= doc.CreateElement("container", "urn:oasis:names:tc:opendocument:xmlns:container");
            container.SetAttribute("version", "1.0");

            XmlElement rootfiles=doc.CreateElement("rootfiles", container.NamespaceURI);
            XmlElement rootfile = doc.CreateElement("rootfile", container.NamespaceURI);
            rootfile.SetAttribute("full-path", "OEBPS/content.opf");
            rootfile.SetAttribute("media-type", "application/oebps-package+xml");
            rootfiles.AppendChild(rootfile);
            container.AppendChild(rootfiles);

            doc.AppendChild(container);
        }

        public override void WriteToPackage(String mPath, Package package)
        {
            Uri mUri = PackUriHelper.CreatePartUri(new Uri(mPath + "/" + Name, UriKind.Relative));
            PackagePart mPart = package.CreatePart(mUri, "text/plain", CompressionOption.Maximum);

            Stream stream = mPart.GetStream();
            doc.Save(stream);
        }

    }
}
