/*
 * Keeps an NCX navigation document in memory. The constructor creates the root and an empty
 * navMap, AddNavPoint appends one entry per call, and WriteToPackage saves the result as a part.
 * Entries appear in call order, which EPUBDocument makes the order in which text files are added.
 */
using System;
using System.Xml;
using System.IO.Packaging;
using System.IO;

namespace EPUBMaker
{
    public class NCXFile:FileElement
    {
        public const string MediaType = "application/x-dtbncx+xml";
        XmlDocument doc;
        XmlElement navMap;


        public NCXFile(String name):base(name)
        {
            doc = new XmlDocument();
            XmlElement ncx=doc.CreateElement("ncx", "http://www.daisy.org/z3986/2005/ncx/");
            ncx.SetAttribute("version", "2005-1");
            
            navMap=doc.CreateElement("navMap", ncx.NamespaceURI);
            ncx.AppendChild(navMap);

            doc.AppendChild(ncx);
        }


        public void AddNavPoint(String title, String id)
        {
            // An untitled page gets no navigation entry, though EPUBDocument still lists it in the
            // manifest and spine.
            if (title == String.Empty)
            {
                return;
            }

            XmlElement navPoint=doc.CreateElement("navPoint", navMap.NamespaceURI);
            XmlElement navLabel = doc.CreateElement("navLabel", navPoint.NamespaceURI);
            XmlElement text = doc.CreateElement("text", navLabel.NamespaceURI);
            text.InnerText=title;
            navLabel.AppendChild(text);
            navPoint.AppendChild(navLabel);
            XmlElement content = doc.CreateElement("content", navPoint.NamespaceURI);
            // The id is the file name, so passing "ch1.xhtml" yields src="Text/ch1.xhtml",
            // relative to the OEBPS folder that holds this file.
            content.SetAttribute("src", "Text/" + id);
            navPoint.AppendChild(content);
  
            navMap.AppendChild(navPoint);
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
