/*
 * Deletes a study folder, then also deletes its top folder (drive plus first directory) when no
 * files with content remain under it. Any failure shows an error dialog instead of being thrown.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;

namespace BurnMedia
{
    class DeleteImages
    {
        public void deleteImages(string studyPath)
        {
            try
            {
                int startPath = studyPath.IndexOf(@"\");
                string[] splitPath = studyPath.Split('\\');
                // For D:\Backup\Study1 this gives D:\Backup; a path with no backslash throws here
                // and ends in the catch.
                string finalPath = splitPath[0] + @"\" + splitPath[1];
                if (Directory.Exists(studyPath)) //if directory exsits delete directory
                {
                    Directory.Delete(studyPath, true);
                }

                long size = 0;

                // Zero-length files add nothing, so a tree holding only empty files counts as
                // empty.
                foreach (string file in Directory.GetFiles(finalPath, "*.*", System.IO.SearchOption.AllDirectories))
                {
                    FileInfo info = new FileInfo(file);
                    size += info.Length; 
                }

                if (size == 0) //if materials not in backup then empty directories should be deleted
                {
                    Directory.Delete(finalPath, true);
                }
                
            }
            catch (Exception)
            {
                MessageBox.Show("Images not deleted from source", "Deletion Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
