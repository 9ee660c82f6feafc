/*
 * Saves and loads object graphs as XML files with DataContractSerializer, wrapping IO and parse
 * failures in PhotoFileIOException with the file path.
 */
namespace Caching {
    using System;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Xml;
    using Renmelor.Pixort.DomainModel;
    /// <summary>
    /// KnownTypes registers BitmapFile, SidecarFile and VideoFile with the serializer, and
    /// preserveObjectReferences is true, so shared objects are written once and restored as shared.
    /// Setting fileStream to null once the writer or reader wraps it leaves the stream to the using
    /// block, while a failure before that point lets finally close it. Saving with FileMode.Create
    /// overwrites any existing file.
    /// </summary>
    public static class XmlObjectSerializer { private static readonly Type[] KnownTypes = new Type[] { typeof(BitmapFile), typeof(SidecarFile), typeof(VideoFile) };public static void SaveObject(object value, string path) { FileStream fileStream = null; try { fileStream = new FileStream(path, FileMode.Create); var serializer = new DataContractSerializer(value.GetType(), KnownTypes, int.MaxValue, false, true, null); using (var writer = XmlDictionaryWriter.CreateTextWriter(fileStream, System.Text.Encoding.UTF8)) { fileStream = null; serializer.WriteObject(writer, value); } } catch (IOException ex) { throw new PhotoFileIOException(ResourceLookup.GetString(1806) + value, path, ex); } finally { fileStream?.Dispose(); } }public static T LoadObject<T>(string path) where T : class { FileStream fileStream = null; try { fileStream = new FileStream(path, FileMode.Open, FileAccess.Read); var serializer = new DataContractSerializer(typeof(T), KnownTypes, int.MaxValue, false, true, null); using (var reader = XmlDictionaryReader.CreateTextReader(fileStream, new XmlDictionaryReaderQuotas())) { fileStream = null; return (T)serializer.ReadObject(reader); } } catch (IOException ex) { throw new PhotoFileIOException(ResourceLookup.GetString(1861) + path, path, ex); } catch (XmlException ex) { throw new PhotoFileIOException(ResourceLookup.GetString(1861) + path, path, ex); } catch (SerializationException ex) { throw new PhotoFileIOException(ResourceLookup.GetString(1861) + path, path, ex); } finally { fileStream?.Dispose(); } } }
}
