/*
 * Builds an XHTML page in memory. The constructor creates html, a head with an empty title and a
 * link to the shared stylesheet, and an empty body kept as a field. Title reads and writes the
 * title element's text, AddTag appends body elements one after another, and WriteToPackage saves
 * the tree as a part.
 */
using System;
using System.Xml;
using System.IO.Packaging;
using System.IO;

namespace EPUBMaker
{
    public class XHTMLFile: FileElement
    {
        public const string MediaType = "application/xhtml+xml";

        XmlDocument doc;
        XmlElement title;
        XmlElement body;

        public XHTMLFile(String name):base(name)
        {
            doc = new XmlDocument();
            XmlElement html = doc.CreateElement("html", "http://www.w3.org/1999/xhtml");

            XmlElement head=doc.CreateElement("head", html.NamespaceURI);
            title = doc.CreateElement("title", head.NamespaceURI);
            head.AppendChild(title);
            XmlElement link = doc.CreateElement("link", head.NamespaceURI);
            link.SetAttribute("rel", "stylesheet");
            link.SetAttribute("type", "text/css");
            // The path climbs out of Text into Styles, matching where EPUBDocument places
            // Main.css. A page placed in another folder would not find the stylesheet by this
            // path.
            link.SetAttribute("href", "../Styles/Main.css");
            head.AppendChild(link);
            html.AppendChild(head);

            body = doc.CreateElement("body", html.NamespaceURI);
            html.AppendChild(body);

            doc.AppendChild(html);
        }

        public String Title 
        {
            get { return title.InnerText; }
            set { title.InnerText = value; } 
        }

        public void AddTag(String name, String val)
        {
            XmlElement tag=doc.CreateElement(name, body.NamespaceURI);
            // InnerText escapes markup, so val becomes plain text: AddTag("p", "a<b") writes
            // <p>a&lt;b</p>, not a nested element.
            tag.InnerText=val;
            body.AppendChild(tag);
        }

        public override void WriteToPackage(String mPath, Package package)
        {
            Uri mUri = PackUriHelper.CreatePartUri(new Uri(mPath+"/"+Name, UriKind.Relative));
            PackagePart mPart = package.CreatePart(mUri, "text/plain", CompressionOption.Maximum);

            Stream stream = mPart.GetStream();
            doc.Save(stream);
        }

    }
}
