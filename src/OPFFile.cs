/*
 * Maintains the OPF package document in memory. The metadata, manifest and spine elements are
 * built once in the constructor and kept as fields, so later calls append to them or edit them
 * directly. The metadata setters replace the text of the first matching Dublin Core element,
 * creating one if none exists. The Add methods append manifest items whose ids are the file names,
 * plus spine entries for text files. SetNCXFile and SetCover look for an existing entry first, so
 * repeated calls edit that entry instead of adding another.
 */
using System;
using System.Xml;
using System.IO.Packaging;
using System.IO;

namespace EPUBMaker
{
    public class OPFFile:FileElement
    {
        public const string MediaType = "text/xml";

        XmlDocument doc;
        XmlElement pPackage;
        XmlElement pMetadata;
        XmlElement pManifest;
        XmlElement pSpine;

        public OPFFile():base("content.opf")
        {
            doc = new XmlDocument();
            pPackage = doc.CreateElement("package", "http://www.idpf.org/2007/opf");
            pPackage.SetAttribute("version", "2.0");
            // This value must match the id set on the dc:identifier element in InitMetaData.
            // Changing one means changing both.
            pPackage.SetAttribute("unique-identifier", "BookId");

            // The metadata element is in the package's namespace; its "dc:..." children are in the
            // Dublin Core namespace, and lookups of their qualified names match them.
            pMetadata = doc.CreateElement("metadata", pPackage.NamespaceURI);
            InitMetaData(doc, pMetadata);
            pPackage.AppendChild(pMetadata);
            
            pManifest=doc.CreateElement("manifest", pPackage.NamespaceURI);
            pPackage.AppendChild(pManifest);

            pSpine=doc.CreateElement("spine", pPackage.NamespaceURI);
            pPackage.AppendChild(pSpine);

            doc.AppendChild(pPackage);
        }

        private static void InitMetaData(XmlDocument doc, XmlElement metadata)
        {
            // Declaring both prefixes on the metadata element places the opf and dc namespace
            // declarations there, for the dc children below.
            metadata.SetAttribute("xmlns:opf", "http://www.idpf.org/2007/opf");
            metadata.SetAttribute("xmlns:dc", "http://purl.org/dc/elements/1.1/");

            XmlElement title = doc.CreateElement("dc", "title", "http://purl.org/dc/elements/1.1/");
            // "[No data]" is a placeholder kept until SetTitle, SetAuthor or SetPublisher replaces
            // it.
            title.InnerText = "[No data]";
            metadata.AppendChild(title);
           
            XmlElement creator=doc.CreateElement("dc", "creator", "http://purl.org/dc/elements/1.1/");
            creator.SetAttribute("role", "http://www.idpf.org/2007/opf", "aut");
            creator.InnerText="[No data]";
            metadata.AppendChild(creator);

            XmlElement publisher=doc.CreateElement("dc", "publisher", "http://purl.org/dc/elements/1.1/");
            publisher.InnerText="[No data]";
            metadata.AppendChild(publisher);

            XmlElement language = doc.CreateElement("dc", "language", "http://purl.org/dc/elements/1.1/");
            language.InnerText = "ZH-CN";
            metadata.AppendChild(language);

            // The package's unique-identifier names this element; each book gets a new UUID.
            XmlElement identifier = doc.CreateElement("dc", "identifier", "http://purl.org/dc/elements/1.1/");
            identifier.SetAttribute("id", "BookId");
            identifier.InnerText = "urn:uuid:" + Guid.NewGuid();
            metadata.AppendChild(identifier);
          }

        public void SetTitle(String name)
        {
            // The constructor already adds a dc:title, so on a fresh instance this overwrites the
            // placeholder text. The create branch covers a metadata block that has none.
            XmlNodeList titlelist = pMetadata.GetElementsByTagName("dc:title");
            if (titlelist.Count == 0)
            {
                XmlElement title = doc.CreateElement("dc", "title", "http://purl.org/dc/elements/1.1/");
                title.InnerText = name;
                pMetadata.AppendChild(title);
                return;
            }
            titlelist[0].InnerText = name;
        }

        public void SetAuthor(String author)
        {
            // Only the first dc:creator changes. A newly created creator gets the same opf role
            // "aut" as the constructor's, so the author is marked the same way in either case.
            XmlNodeList creatorlist = pMetadata.GetElementsByTagName("dc:creator");
            if (creatorlist.Count == 0)
            {
                XmlElement creator = doc.CreateElement("dc", "creator", "http://purl.org/dc/elements/1.1/");
                creator.SetAttribute("role", "http://www.idpf.org/2007/opf", "aut");
                creator.InnerText = author;
                pMetadata.AppendChild(creator);
                return;
            }
            creatorlist[0].InnerText = author;
        }

        public void SetPublisher(String pub)
        {
            XmlNodeList publist = pMetadata.GetElementsByTagName("dc:publisher");
            if (publist.Count == 0)
            {
                XmlElement publisher = doc.CreateElement("dc", "publisher", "http://purl.org/dc/elements/1.1/");
                publisher.InnerText = pub;
                pMetadata.AppendChild(publisher);
                return;
            }
            publist[0].InnerText = pub;
        }

        public void SetCover(String CoverId)
        {
            // Finds meta elements by name anywhere under metadata and picks the one whose name
            // attribute is cover. Calling with "img1" and then "img2" leaves one meta with content
            // img2.
            XmlNodeList list = pMetadata.GetElementsByTagName("meta");
            foreach (XmlElement element in list)
            {
                if (element.GetAttribute("name") == "cover")
                {
                    element.SetAttribute("content", CoverId);
                    return;
                }
            }
            // The meta element is created in the metadata's namespace, the OPF namespace.
            XmlElement meta=doc.CreateElement("meta", pMetadata.NamespaceURI);
            meta.SetAttribute("name", "cover");
            // The value is the cover image's manifest id, which for an image added through
            // AddImageFile is its file name, such as "cover.jpg".
            meta.SetAttribute("content", CoverId);
            pMetadata.AppendChild(meta);
        }

        public void AddImageFile(String mItemId, String mediatype)
        {
            // For example, id "pic.jpg" gives href "Images/pic.jpg", relative to the OEBPS folder
            // where this file is written.
            String HRef = "Images/" + mItemId;

            XmlElement item = doc.CreateElement("item", pManifest.NamespaceURI);
            item.SetAttribute("id", mItemId);
            item.SetAttribute("href", HRef);
            item.SetAttribute("media-type", mediatype);
            pManifest.AppendChild(item);
        }

        public void AddHtmlFile(String mItemId)
        {
            String HRef = "Text/" + mItemId;

            XmlElement item = doc.CreateElement("item", pManifest.NamespaceURI);
            item.SetAttribute("id", mItemId);
            item.SetAttribute("href", HRef);
            item.SetAttribute("media-type", XHTMLFile.MediaType);
            pManifest.AppendChild(item);

            // The spine entry fixes reading order, so pages are read in the order AddHtmlFile is
            // called. For example, "ch1.xhtml" gives an item with that id and href
            // "Text/ch1.xhtml", plus an itemref with idref "ch1.xhtml".
            XmlElement itemref = doc.CreateElement("itemref", pSpine.NamespaceURI);
            itemref.SetAttribute("idref",mItemId);
            pSpine.AppendChild(itemref);

        }

        public void SetNCXFile(String mItemId)
        {
            XmlNodeList items = pManifest.GetElementsByTagName("item");
            foreach (XmlElement element in items)
            {
                // The NCX item is found by its media type, not its id, so a later call with a new
                // name renames the existing item and the spine's toc attribute together.
                if (element.GetAttribute("media-type") == NCXFile.MediaType)
                {
                    element.SetAttribute("id", mItemId);
                    element.SetAttribute("href", mItemId);
                    pSpine.SetAttribute("toc", mItemId);
                    return;
                }
            }
            XmlElement item = doc.CreateElement("item", pManifest.NamespaceURI);
            item.SetAttribute("id", mItemId);
            // There is no folder prefix because the NCX sits beside this file in OEBPS, so
            // "toc.ncx" serves as both href and id.
            item.SetAttribute("href", mItemId);
            item.SetAttribute("media-type", NCXFile.MediaType);
            pManifest.AppendChild(item);

            pSpine.SetAttribute("toc", mItemId);
        }

        public void AddCSSFile(String mItemId)
        {
            // Id "Main.css" gives href "Styles/Main.css", and nothing is added to the spine.
            String HRef = "Styles/" + mItemId;

            XmlElement item = doc.CreateElement("item", pManifest.NamespaceURI);
            item.SetAttribute("id", mItemId);
            item.SetAttribute("href", HRef);
            item.SetAttribute("media-type", CSSFile.MediaType);
            pManifest.AppendChild(item);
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
