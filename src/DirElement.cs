/*
 * Models a folder in the book as a tree of named files and subfolders, built in memory and written
 * into a Package in one recursive pass. The add methods keep names unique within one folder across
 * both files and subfolders, and set the child's Parent link. WriteToPackage writes a folder's own
 * files before descending into its subfolders, extending the path with each subfolder's name.
 */
using System;
using System.Collections.Generic;
using System.IO.Packaging;

namespace EPUBMaker
{
    public class DirElement
    {
        public String Name { get;}

        List<FileElement> SubFile;
        List<DirElement> SubDir;

        DirElement Parent;

        public DirElement(String name)
        {
            Name = name;
            Parent = null;
            SubFile = new List<FileElement>();
            SubDir = new List<DirElement>();
        }

        public DirElement CreateDir(String name)
        {
            // Both lists are checked, so a new folder cannot share a name with a file or folder
            // already here. On a clash the caller gets null, and a call chained on that result
            // would throw.
            if (FindInSubFile(name) != null)
            {
                return null;
            }
            if (FindInSubDir(name) != null)
            {
                return null;
            }

            DirElement mDir = new DirElement(name);
            mDir.Parent = this;
            SubDir.Add(mDir);

            return mDir;
        }

        public bool AddDir(DirElement dir)
        {
            if (FindInSubFile(dir.Name) != null)
            {
                return false;
            }
            if (FindInSubDir(dir.Name) != null)
            {
                return false;
            }

            dir.Parent = this;
            SubDir.Add(dir);

            return true;
        }

        public bool AddFile(FileElement file)
        {
            if (FindInSubFile(file.Name) != null)
            {
                return false;
            }
            if (FindInSubDir(file.Name) != null)
            {
                return false;
            }

            file.Parent = this;
            SubFile.Add(file);

            return true;
        }

        public FileElement FindInSubFile(String name)
        {
            foreach (FileElement file in SubFile)
            {
                // The string == operator compares ordinally and is case-sensitive, so "Text" and
                // "text" count as different names.
                if (file.Name == name)
                {
                    return file;
                }
            }

            return null;
        }

        public DirElement FindInSubDir(String name)
        {
            foreach (DirElement dir in SubDir)
            {
                if (dir.Name == name)
                {
                    return dir;
                }
            }

            return null;
        }

        public void WriteToPackage(String mPath, Package package)
        {
            foreach (FileElement file in SubFile)
            {
                file.WriteToPackage(mPath, package);
            }

            foreach (DirElement dir in SubDir)
            {
                dir.WriteToPackage(mPath + "\\" + dir.Name, package);
            }
        }
    }
}
