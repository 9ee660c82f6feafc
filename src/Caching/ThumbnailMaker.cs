/*
 * Produces preview images with metadata for photos. Image photos are decoded from their preferred
 * bitmap file, and raw files first go through an external converter process whose output is
 * decoded from memory. Video photos get one frame from a grabber borrowed from a
 * VideoFrameGrabberManager. The LoadImage overloads report load failures as PhotoFileException,
 * which the thumbnail methods turn into an empty ImageData.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Media.Imaging;
using Renmelor.Pixort.DomainModel;
using App.Codes;

namespace Caching {
    public static class ThumbnailMaker {
        public static ImageData CreateThumbnail(Photo photo, ScanMode mode, VideoFrameGrabberManager grabberManager) {
            return photo.MediaType == MediaKind.Image ? 
                CreateImageThumbnail(photo, mode) : 
                CreateVideoThumbnail(photo, grabberManager);
        }

        private static ImageData CreateImageThumbnail(Photo photo, ScanMode mode) {
            var bitmapFiles = photo.Files.OfType<BitmapFile>().ToList();
            if (!bitmapFiles.Any()) {
                return new ImageData();
            }

            BitmapFile bitmapFile = null;
            // The order of BitmapFile.Formats sets the preference: the first type with a
            // matching file is used for the preview.
            foreach (var fileType in BitmapFile.Formats) {
                bitmapFile = bitmapFiles.FirstOrDefault(candidate => candidate.Format == fileType);
                if (bitmapFile != null) break;
            }
            try {
                return LoadImage(bitmapFile, mode);
            }
            catch (PhotoFileException) {
                return new ImageData();
            }
        }

        private static ImageData CreateVideoThumbnail(Photo photo, VideoFrameGrabberManager grabberManager) {
            try {
                // Single expects exactly one VideoFile, which is what BuildPhotos creates for
                // videos; any other count throws InvalidOperationException, which is not caught
                // here.
                return LoadImage(photo.Files.OfType<VideoFile>().Single(), grabberManager);
            }
            catch (PhotoFileException) {
                return new ImageData();
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times")]
        public static ImageData LoadImage(BitmapFile bitmapFile, ScanMode mode) {
            try {
                var image = new BitmapImage();
                var metadata = new MetadataTags();
                image.BeginInit();
                // OnLoad decodes everything during EndInit, so the raw stream can be disposed when
                // its using block ends and the source file is not held open.
                image.CacheOption = BitmapCacheOption.OnLoad;

                if (mode == ScanMode.Quick) {
                    // Only the width is set, so WPF keeps the aspect ratio when it scales down for
                    // a quick scan.
                    image.DecodePixelWidth = VideoFrameGrabber.ThumbnailWidth;
                }

                if (bitmapFile.Format == ImageFormats.Raw) {
                    using (var rawStream = new MemoryStream(DecodeRaw(bitmapFile.Path)))
                    using (var seekableStream = new SeekableStream(rawStream)) {
                        image.StreamSource = seekableStream;
                        image.EndInit();
                        image.Freeze();
                        // Decoding read the stream to its end, so it is rewound before the EXIF
                        // reader starts from the beginning.
                        seekableStream.Seek(0, SeekOrigin.Begin);
                        try {
                            metadata = ExifExtractor.ReadExif(seekableStream);
                        }
                        catch (PhotoFileException) {}
                    }
                }
                else {
                    // A relative path makes the Uri constructor throw UriFormatException, which is
                    // a FormatException, so the catch below wraps it as PhotoFileException.
                    image.UriSource = new Uri(bitmapFile.Path, UriKind.Absolute);
                    image.EndInit();
                    image.Freeze();
                    try {
                        metadata = ExifExtractor.ReadExif(bitmapFile);
                    }
                    catch (PhotoFileException) {}
                }

                return new ImageData(image, metadata);
            }
            catch (IOException ioException) {
                throw new PhotoFileException(ioException.Message, bitmapFile.Path);
            }
            catch (FormatException formatException) {
                throw new PhotoFileException(formatException.Message, bitmapFile.Path);
            }
            catch (NotSupportedException notSupportedException) {
                throw new PhotoFileException(notSupportedException.Message, bitmapFile.Path);
            }
            catch (WebException webException) {
                throw new PhotoFileException(webException.Message, bitmapFile.Path);
            }
        }

        static byte[] DecodeRaw(string path) {
            // The converter executable sits next to the running assembly. Its name and the
            // argument format come from ResourceLookup, and string.Format inserts the path.
            var converterPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ResourceLookup.GetString(402));
            var arguments = string.Format(ResourceLookup.GetString(421), path);
            var psi = new ProcessStartInfo {
                CreateNoWindow = true,
                UseShellExecute = false,
                FileName = converterPath,
                Arguments = arguments,
                RedirectStandardOutput = true
            };
            using (var process = Process.Start(psi)) {
                using (var output = new MemoryStream()) {
                    // All output is read before WaitForExit, because waiting first could block
                    // forever once the child process fills the stdout pipe.
                    process.StandardOutput.BaseStream.CopyTo(output);
                    process.WaitForExit();

                    // ToArray copies only the bytes written, not the spare end of the backing array.
                    var buffer = output.ToArray();

                    // A non-zero exit code fails the file even if some bytes were produced.
                    if (process.ExitCode != 0) throw new PhotoFileException(ResourceLookup.GetString(444), path);

                    return buffer;
                }
            }
        }

        public static ImageData LoadImage(VideoFile videoFile, VideoFrameGrabberManager grabberManager) {
            VideoFrameGrabber grabber = null;
            try {
                grabber = grabberManager.Acquire(videoFile);
                var duration = grabber.DurationSeconds;
                // The frame is taken at a tenth of the duration, capped at one second: a 5 s clip
                // gives 0.5 s, and a 60 s clip gives 1.0 s.
                return new ImageData(grabber.CaptureFrame(Math.Min(1.0, duration * 0.1)), new MetadataTags());
            }
            finally {
                // Release runs even when capture throws; if Acquire itself failed, grabber is
                // still null and nothing is released.
                if (grabber != null)
                {
                    grabberManager.Release(grabber);
                }
            }
        }
    }
}
