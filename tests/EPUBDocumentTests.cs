/*
 * Tests build books through the public API, save each one to a temporary file with SaveToFile, and
 * read the archive back to check its entries, the OPF manifest and spine, NCX navigation,
 * metadata, cover and the book tree. Save, ReadText, ReadXml and Element are shared read-back
 * helpers. Each test creates its own EPUBDocument, so the tests share no state.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using EPUBMaker;
using Xunit;

namespace EPUBMaker.Tests
{
    /// <summary>
    /// Builds books as a caller does, saves them with SaveToFile and reads the archive back.
    /// </summary>
    public class EPUBDocumentTests
    {
        /// <summary>
        /// Lookups match elements by local name and namespace URI, so the prefixes used in the
        /// written XML do not affect the checks.
        /// </summary>
        const String OPFNamespace = "http://www.idpf.org/2007/opf";
        const String DCNamespace = "http://purl.org/dc/elements/1.1/";
        const String NCXNamespace = "http://www.daisy.org/z3986/2005/ncx/";
        const String XHTMLNamespace = "http://www.w3.org/1999/xhtml";

        static ZipArchive Save(EPUBDocument mDocument)
        {
            // A GUID file name keeps concurrent runs apart. The bytes are loaded into memory and
            // the file is deleted, so the returned archive reads from a MemoryStream and leaves
            // nothing on disk.
            String mPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".epub");
            mDocument.SaveToFile(mPath);
            Byte[] mBytes = File.ReadAllBytes(mPath);
            File.Delete(mPath);
            return new ZipArchive(new MemoryStream(mBytes));
        }

        static String ReadText(ZipArchive mZip, String mName)
        {
            // GetEntry returns null for a missing entry, so a wrong name fails the test here with
            // an exception rather than an assertion.
            using (StreamReader mReader = new StreamReader(mZip.GetEntry(mName).Open()))
            {
                return mReader.ReadToEnd();
            }
        }

        static XmlDocument ReadXml(ZipArchive mZip, String mName)
        {
            XmlDocument mXml = new XmlDocument();
            using (Stream mStream = mZip.GetEntry(mName).Open())
            {
                mXml.Load(mStream);
            }
            return mXml;
        }

        static XmlElement Element(XmlDocument mXml, String mName, String mNamespace)
        {
            // Returns the first matching element in document order, which is enough for elements
            // the book writes once.
            return (XmlElement)mXml.GetElementsByTagName(mName, mNamespace)[0];
        }

        [Fact]
        public void SaveWritesTheEPUBLayout()
        {
            ZipArchive mZip = Save(new EPUBDocument());

            // The mimetype entry must be the first entry in the archive. Equal stored and
            // compressed lengths are taken as the sign that it was written uncompressed.
            ZipArchiveEntry mMimeType = mZip.Entries[0];
            Assert.Equal("mimetype", mMimeType.FullName);
            Assert.Equal("application/epub+zip", ReadText(mZip, "mimetype"));
            Assert.Equal(mMimeType.Length, mMimeType.CompressedLength);

            XmlDocument mContainer = ReadXml(mZip, "META-INF/container.xml");
            XmlElement mRootFile = Element(mContainer, "rootfile", "urn:oasis:names:tc:opendocument:xmlns:container");
            Assert.Equal("OEBPS/content.opf", mRootFile.GetAttribute("full-path"));
            Assert.NotNull(mZip.GetEntry("OEBPS/content.opf"));
            Assert.NotNull(mZip.GetEntry("OEBPS/toc.ncx"));
            Assert.NotNull(mZip.GetEntry("OEBPS/Styles/Main.css"));
        }

        [Fact]
        public void ChaptersAreWrittenListedAndNavigated()
        {
            EPUBDocument mDocument = new EPUBDocument();
            XHTMLFile mFirst = new XHTMLFile("ch1.xhtml");
            mFirst.Title = "One";
            // The markup must come back as one text node holding the literal characters. This
            // shows AddTag escapes its text instead of parsing it as elements.
            mFirst.AddTag("p", "<b>bold</b>");
            XHTMLFile mSecond = new XHTMLFile("ch2.xhtml");
            // The second chapter has no Title. Both chapters still appear in the spine in the
            // order they were added, with the file name as idref. Only the titled one gets a
            // navPoint.
            mSecond.AddTag("h1", "Untitled");
            mDocument.AddHtmlFile(mFirst);
            mDocument.AddHtmlFile(mSecond);
            ZipArchive mZip = Save(mDocument);

            XmlElement mParagraph = Element(ReadXml(mZip, "OEBPS/Text/ch1.xhtml"), "p", XHTMLNamespace);
            Assert.Equal("<b>bold</b>", mParagraph.InnerText);
            Assert.IsType<XmlText>(Assert.Single(mParagraph.ChildNodes));
            Assert.Equal("Untitled", Element(ReadXml(mZip, "OEBPS/Text/ch2.xhtml"), "h1", XHTMLNamespace).InnerText);

            XmlDocument mOpf = ReadXml(mZip, "OEBPS/content.opf");
            XmlNodeList mItemRefs = mOpf.GetElementsByTagName("itemref", OPFNamespace);
            Assert.Equal(2, mItemRefs.Count);
            Assert.Equal("ch1.xhtml", ((XmlElement)mItemRefs[0]).GetAttribute("idref"));
            Assert.Equal("ch2.xhtml", ((XmlElement)mItemRefs[1]).GetAttribute("idref"));
            // Selecting by media-type finds manifest items regardless of namespace. Chapter hrefs
            // are relative to OEBPS, under Text/.
            XmlNodeList mItems = mOpf.SelectNodes("//*[@media-type='application/xhtml+xml']/@href");
            Assert.Equal(new[] { "Text/ch1.xhtml", "Text/ch2.xhtml" }, new[] { mItems[0].Value, mItems[1].Value });

            XmlDocument mNcx = ReadXml(mZip, "OEBPS/toc.ncx");
            XmlElement mNavPoint = (XmlElement)Assert.Single(mNcx.GetElementsByTagName("navPoint", NCXNamespace));
            Assert.Equal("One", mNavPoint.InnerText);
            Assert.Equal("Text/ch1.xhtml", Element(mNcx, "content", NCXNamespace).GetAttribute("src"));
        }

        [Fact]
        public void ImagesAreCopiedAndListedAsJPEG()
        {
            String mPath = Path.GetTempFileName();
            // A fixed seed of 7 makes the 3000 bytes repeatable. They are not a real JPEG, yet the
            // item is still listed as image/jpeg.
            Byte[] mBytes = new Byte[3000];
            new Random(7).NextBytes(mBytes);
            File.WriteAllBytes(mPath, mBytes);
            ImageFile mImage = new ImageFile("a.jpg");
            Assert.True(mImage.InitFromFile(mPath));
            // The source file is deleted before saving, and the saved entry still matches, so
            // InitFromFile reads the bytes at that call, not at save time.
            File.Delete(mPath);
            EPUBDocument mDocument = new EPUBDocument();
            mDocument.AddImageFile(mImage);
            ZipArchive mZip = Save(mDocument);

            MemoryStream mCopy = new MemoryStream();
            mZip.GetEntry("OEBPS/Images/a.jpg").Open().CopyTo(mCopy);
            Assert.Equal(mBytes, mCopy.ToArray());
            XmlElement mItem = (XmlElement)ReadXml(mZip, "OEBPS/content.opf").SelectSingleNode("//*[@id='a.jpg']");
            Assert.Equal("Images/a.jpg", mItem.GetAttribute("href"));
            Assert.Equal("image/jpeg", mItem.GetAttribute("media-type"));

            // The same path no longer exists, so InitFromFile reports failure with false.
            Assert.False(new ImageFile("b.jpg").InitFromFile(mPath));
        }

        [Fact]
        public void MetadataSettersReplaceThePlaceholders()
        {
            EPUBDocument mDocument = new EPUBDocument();
            mDocument.SetTitle("A Title");
            mDocument.SetAuthor("An Author");
            mDocument.SetPublisher("A Publisher");
            XmlDocument mOpf = ReadXml(Save(mDocument), "OEBPS/content.opf");

            // After all three setters, the single metadata block must hold no "[No data]"
            // placeholder. The dc:identifier id must equal the package's unique-identifier, and
            // its value must be a urn:uuid.
            Assert.Single(mOpf.GetElementsByTagName("metadata", OPFNamespace));
            Assert.Equal("A Title", Element(mOpf, "title", DCNamespace).InnerText);
            Assert.Equal("A Publisher", Element(mOpf, "publisher", DCNamespace).InnerText);
            XmlElement mCreator = Element(mOpf, "creator", DCNamespace);
            Assert.Equal("An Author", mCreator.InnerText);
            Assert.Equal("aut", mCreator.GetAttribute("role", OPFNamespace));
            Assert.DoesNotContain("[No data]", mOpf.OuterXml);
            XmlElement mIdentifier = Element(mOpf, "identifier", DCNamespace);
            Assert.Equal(Element(mOpf, "package", OPFNamespace).GetAttribute("unique-identifier"), mIdentifier.GetAttribute("id"));
            Assert.StartsWith("urn:uuid:", mIdentifier.InnerText);
        }

        [Fact]
        public void SetCoverTwiceKeepsOneCoverWithTheLastId()
        {
            EPUBDocument mDocument = new EPUBDocument();
            // No image is added here, so the cover id need not name a manifest item. The second
            // call replaces the first and leaves one cover meta.
            mDocument.SetCover("a.jpg");
            mDocument.SetCover("b.jpg");
            XmlDocument mOpf = ReadXml(Save(mDocument), "OEBPS/content.opf");

            XmlElement mMeta = (XmlElement)Assert.Single(mOpf.GetElementsByTagName("meta", OPFNamespace));
            Assert.Equal("cover", mMeta.GetAttribute("name"));
            Assert.Equal("b.jpg", mMeta.GetAttribute("content"));
        }

        [Fact]
        public void StylesheetIsMainCSSAndEmptyWhenUnset()
        {
            EPUBDocument mDocument = new EPUBDocument();
            mDocument.SetCSS("p { color: red; }");

            // Main.css holds exactly the string given to SetCSS. A document where SetCSS was never
            // called still writes the file, but empty.
            Assert.Equal("p { color: red; }", ReadText(Save(mDocument), "OEBPS/Styles/Main.css"));
            Assert.Equal(String.Empty, ReadText(Save(new EPUBDocument()), "OEBPS/Styles/Main.css"));
        }

        [Fact]
        public void BookTreeRejectsTakenNamesAndWritesUnderDirectoryPaths()
        {
            EPUBDocument mDocument = new EPUBDocument();

            // Root names are taken across kinds: a directory cannot reuse the mimetype file's
            // name, and a file cannot reuse the OEBPS directory's name. CreateDir signals the
            // clash with null, while AddDir and AddFile return false.
            Assert.Null(mDocument.CreateDir("mimetype"));
            Assert.Null(mDocument.CreateDir("OEBPS"));
            Assert.False(mDocument.AddDir(new DirElement("mimetype")));
            Assert.False(mDocument.AddDir(new DirElement("OEBPS")));
            Assert.False(mDocument.AddFile(new MimeType()));
            Assert.False(mDocument.AddFile(new CSSFile("OEBPS")));

            CSSFile mExtra = new CSSFile("extra.css");
            mExtra.SetStyleSheet("h1 {}");
            // CreateDir returns the new directory, and files added to it are written under its
            // name at the archive root, outside OEBPS.
            Assert.True(mDocument.CreateDir("Extra").AddFile(mExtra));
            Assert.Equal("h1 {}", ReadText(Save(mDocument), "Extra/extra.css"));
        }
    }
}
