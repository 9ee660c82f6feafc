/*
 * Event data carrying a sequence of photos; Photos stays null until the raiser sets it.
 */
using System;
using System.Collections.Generic;
using Renmelor.Pixort.DomainModel;

namespace FolderBrowser
{
    public class PhotosEventArgs : EventArgs
    {
        private IEnumerable<Photo> _photos;

        public PhotosEventArgs()
        {
        }

        public IEnumerable<Photo> Photos
        {
            get { return _photos; }
            set { _photos = value; }
        }
    }
}
