/*
 * Assembles an EPUB in memory. The constructor lays out mimetype, META-INF/container.xml and the
 * OEBPS folders with their OPF, NCX and stylesheet files. Each added text or image file goes into
 * its folder and is also registered in the OPF, and text files in the NCX as well. SaveToFile
 * writes the whole tree into a new package.
 */
using System;
using System.IO;
using System.IO.Packaging;

namespace EPUBMaker
{
    public class EPUBDocument:DirElement
    {
        DirElement OEBPS;
        DirElement Text;
        DirElement Styles;
        DirElement Images;
        NCXFile NCX;
        OPFFile OPF;
        CSSFile CSS;

        public EPUBDocument():base("EPUB")
        {
            // mimetype is the root's only file, so the root's write pass emits it before any
            // folder.
            AddFile(new MimeType());

            CreateDir("META-INF").AddFile(new Container());

            OEBPS = CreateDir("OEBPS");
            Text=OEBPS.CreateDir("Text");
            Styles = OEBPS.CreateDir("Styles");
            Images = OEBPS.CreateDir("Images");
            
            OPF=new OPFFile();
            NCX = new NCXFile("toc.ncx");
            CSS = new CSSFile("Main.css");
            OEBPS.AddFile(OPF);
            OEBPS.AddFile(NCX);
            Styles.AddFile(CSS);

            OPF.SetNCXFile("toc.ncx");
            OPF.AddCSSFile("Main.css");
        }

        public void AddHtmlFile(XHTMLFile file)
        {
            // Title is read here, at add time. Changing it on the file later changes the page but
            // not its navigation label.
            String title = file.Title;
            String name = file.Name;
            
            // If the name is already taken in Text, the call stops before the NCX or OPF get an
            // entry.
            if (!Text.AddFile(file))
            {
                return;
            }
            NCX.AddNavPoint(title, name);
            OPF.AddHtmlFile(name);
        }

        public void AddImageFile(ImageFile file)
        {
            if (!Images.AddFile(file))
            {
                return;
            }
            OPF.AddImageFile(file.Name, ImageFile.MediaType);
 
        }

        public void SetTitle(String name)
        {
            OPF.SetTitle(name);
        }

        public void SetCSS(String style)
        {
            CSS.SetStyleSheet(style);
        }

        public void SetAuthor(String author)
        {
            OPF.SetAuthor(author);
        }

        public void SetPublisher(String publisher)
        {
            OPF.SetPublisher(publisher);
        }

        public void SetCover(String coverid)
        {
            OPF.SetCover(coverid);
        }

        public void SaveToFile(String Filename)
        {
            // FileMode.Create replaces any existing file, and the using block closes the package
            // so its parts are written out.
            using (Package package = Package.Open(Filename, FileMode.Create))
            {
                WriteToPackage("", package);
            }
        }

    }
}
