/*
 * Wraps one GravaCD created at construction and forwards showing, file and directory additions to
 * it.
 */
using System;
using System.Windows.Forms;

namespace BurnMedia
{
    public class CDTWrite
    {
        private GravaCD frm;

        public CDTWrite()
        {
            frm = new GravaCD();
        }

        public void show()
        {
            frm.Show();
        }

        public void add(String nomeArq)
        {
            frm.add(nomeArq);
        }

        public void addDir(String directory)
        {
            frm.addDir(directory);
        }

        /// <summary>
        /// Returns the same instance the other methods use, so changes made through it are seen by
        /// them.
        /// </summary>
        public GravaCD getForm()
        {
            return frm;
        }
    }
}
