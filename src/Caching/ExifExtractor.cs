using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renmelor.Pixort.DomainModel;
using ExifLib;
using App.Codes;
namespace Caching {
	public static class ExifExtractor {
		public static MetadataTags ReadExif(Stream stream) {
			var entries = new List<ExifTag>();
			try {
				using (var reader = new ExifReader(stream)) {
					// Every tag code in StatusCode is tried, and only the tags present in the
					// file are kept.
					foreach (ushort tag in Enum.GetValues(typeof(StatusCode)).Cast<ushort>()) {
						Object value;
						if (reader.GetTagValue(tag,
							out value)) {
							var tagName = Enum.GetName(typeof(StatusCode), tag);
							entries.Add(new ExifTag(tag,
								tagName, value));
						}
					}
				}
				return new MetadataTags(entries);
			}
			catch (ExifLibException) {
				// Library and range errors from a corrupt block both surface as
				// PhotoFileException.
				throw new PhotoFileException("Invalid EXIF block", String.Empty);
			}
			catch (ArgumentOutOfRangeException) {
				throw new PhotoFileException("Invalid EXIF block", String.Empty);
			}
		}
		public static MetadataTags
			ReadExif(PhotoFile photoFile) {
			using (var fileStream =
				new FileStream(photoFile.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				return ReadExif(fileStream);
			}
		}
	}
}
