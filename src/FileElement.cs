/*
 * Base type for files in the tree: a fixed name, a Parent set when a folder accepts the file, and
 * a write hook that does nothing here.
 */
using System;
using System.IO.Packaging;

namespace EPUBMaker
{
    public class FileElement
    {
        public String Name { get; }
        public DirElement Parent { get; set; }
        public FileElement (String name)
        {
            Name = name;
            Parent = null;
        }

        public virtual void WriteToPackage(String mPath, Package package)
        { 
        }
    }
}
