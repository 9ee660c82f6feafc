/*
 * Loads thumbnails for queued photos on a background thread and hands each result to the UI
 * dispatcher. The worker repeatedly takes a small batch from the inherited queue, loads it in
 * parallel and posts each result to OnPhotoCached on the dispatcher thread, sleeping briefly when
 * the queue is empty. Start and Stop only flip a shared volatile flag, and the worker field tells
 * an older thread to end once a newer one has started.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;

namespace Caching
{
    [ExcludeFromCodeCoverage]
    public class PhotoLoader : RecentPhotoCache
    {
        private readonly Dispatcher _uiDispatcher;
        private volatile bool _isRunning;
        private volatile Thread _worker;
        private ScanMode _loadSize;

        private readonly VideoFrameGrabberManager _frameGrabberManager = new VideoFrameGrabberManager();

        public PhotoLoader(ScanMode loadSize)
        {
            // Captures the dispatcher of the constructing thread, so the loader must be created on
            // the thread that should receive the results.
            this._uiDispatcher = Dispatcher.CurrentDispatcher;
            this.LoadSize = loadSize;
        }

        public Boolean IsRunning
        {
            get { return this._isRunning; }
            private set { this._isRunning = value; }
        }

        public ScanMode LoadSize
        {
            get { return this._loadSize; }
            private set { this._loadSize = value; }
        }

        public void Start()
        {
            // Guards against starting a second worker thread while one is already running; a worker
            // still finishing its batch after Stop ends once it sees a newer one.
            if (!this.IsRunning)
            {
                this.IsRunning = true;
                this._worker = new Thread(() => this.Run());
                this._worker.Start();
            }
        }

        public void Stop()
        {
            this.IsRunning = false;
        }

        private void Run()
        {
            while (this.IsRunning && this._worker == Thread.CurrentThread)
            {
                List<Photo> photosToLoad = new List<Photo>();
                int count = 0;

                // A batch makes at most four dequeue attempts, counted whether or not they
                // succeed; once a video enters the batch nothing more is added, so a video is
                // always the last item.
                while (count < 4 && photosToLoad.All(photo => photo.MediaType != MediaKind.Video))
                {
                    Photo photoToLoad;

                    if (this.TryDequeue(out photoToLoad))
                    {
                        photosToLoad.Add(photoToLoad);
                    }

                    count++;
                }

                if (photosToLoad.Count > 0)
                {
                    List<ImageData> loadedPhotos = photosToLoad.AsParallel().Select(_ => this.LoadImage(_)).ToList();

                    for (int i = 0; i < loadedPhotos.Count; i++)
                    {
                        Photo photo = photosToLoad[i];
                        ImageData bitmapSourceWithMetadata = loadedPhotos[i];
                        _ = this._uiDispatcher.BeginInvoke(new Action<Photo, ImageData>(this.OnPhotoCached), photo,
                            bitmapSourceWithMetadata);
                    }
                }
                else
                {
                    // An empty batch waits 100 ms before polling again instead of spinning.
                    Thread.Sleep(100);
                }
            }
        }

        private ImageData LoadImage(Photo photo)
        {
            return ThumbnailMaker.CreateThumbnail(photo, this.LoadSize, this._frameGrabberManager);
        }
    }
}
