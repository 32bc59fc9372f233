/*
 * Builds a small two-chapter EPUB from fixed text and saves it to the path given as the first
 * argument, adding a cover image when a second argument is given. Metadata, stylesheet and
 * chapters are all set on one EPUBDocument before SaveToFile writes the archive.
 */
using System;
using EPUBMaker;

/// <summary>
/// The library's one short example: dotnet run --project example -- OUT.epub [IMAGE.jpg]
/// </summary>
class Program
{
    static int Main(String[] args)
    {
        // With no arguments there is no output path, so it prints usage and exits with 1 before
        // building anything.
        if (args.Length == 0)
        {
            Console.WriteLine("usage: dotnet run --project example -- OUT.epub [IMAGE.jpg]");
            return 1;
        }

        EPUBDocument mDocument = new EPUBDocument();
        mDocument.SetTitle("A Small Book");
        mDocument.SetAuthor("Jane Writer");
        mDocument.SetPublisher("Example Press");
        mDocument.SetCSS("body { margin: 1em; }\nh1 { text-align: center; }\n");

        XHTMLFile mFirst = new XHTMLFile("chapter1.xhtml");
        mFirst.Title = "Chapter One";
        mFirst.AddTag("h1", "Chapter One");
        mFirst.AddTag("p", "The first chapter begins here.");
        mDocument.AddHtmlFile(mFirst);

        XHTMLFile mSecond = new XHTMLFile("chapter2.xhtml");
        mSecond.Title = "Chapter Two";
        mSecond.AddTag("h1", "Chapter Two");
        mSecond.AddTag("p", "The second chapter follows.");
        mDocument.AddHtmlFile(mSecond);

        // SetCover gets the same name the ImageFile was created with. A failed read only prints a
        // notice, and the book is still saved without a cover.
        if (args.Length > 1)
        {
            ImageFile mCover = new ImageFile("cover.jpg");
            if (mCover.InitFromFile(args[1]))
            {
                mDocument.AddImageFile(mCover);
                mDocument.SetCover("cover.jpg");
            }
            else
            {
                Console.WriteLine("Could not read the image " + args[1] + "; the book is saved without it.");
            }
        }

        mDocument.SaveToFile(args[0]);
        Console.WriteLine("Wrote " + args[0]);
        return 0;
    }
}
