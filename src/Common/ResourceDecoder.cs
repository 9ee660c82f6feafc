/*
 * Turns a resource stream into plain bytes according to a header whose first byte, bitwise
 * inverted, holds flags: bit 2 selects DES decryption and bit 8 selects Deflate decompression,
 * applied in that order. With neither bit set, the rest of the stream is returned as it is.
 * Results are built in two static MemoryStreams shared by every call, which is why
 * DecodeResourceLocked runs decoding under a lock. DecodeResourceSafely falls back to an unlocked
 * call when that path throws HostProtectionException.
 */
using System;
using System.Reflection;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
namespace Common {

	internal class ResourceDecoder {
		private const long Magic = 97L;
		private static readonly object locker;
		private static readonly MemoryStream loadResult;
		private static readonly MemoryStream saveResult;

		static ResourceDecoder() {
			loadResult = new MemoryStream(0);
			saveResult = new MemoryStream(0);
			locker = new object();
		}

		/// <summary>
		/// Returns the 16 hex digits after "PublicKeyToken=" in the assembly's full name as 8 bytes
		/// in text order; BitConverter yields little-endian bytes on a little-endian machine, hence
		/// the reverse. Returns null when there is no token, when the token is "null", or when any
		/// step throws.
		/// </summary>
		private static byte[] GetKeyToken(Assembly a) {
			try {
				string fullName = a.FullName;
				int index = fullName.IndexOf("PublicKeyToken=");
				if (index < 0) {
					index = fullName.IndexOf("publickeytoken=");
				}

				if (index < 0) {
					return null;
				}

				// 15 is the length of "PublicKeyToken=", so index now points at the first
				// character of the token.
				index += 15;
				if ((fullName[index] == 'n') || (fullName[index] == 'N')) {
					return null;
				}

				string div = fullName.Substring(index, 16);
				long val = long.Parse(div, System.Globalization.NumberStyles.HexNumber);
				byte[] bytes = BitConverter.GetBytes(val);

				Array.Reverse(bytes);

				return bytes;
			} catch { }

			return null;
		}

		internal static byte[] DecodeResourceLocked(Stream stream) {
			byte[] buffer;
			lock (locker) {
				buffer = DecodeResource(Magic, stream);
			}
			return buffer;
		}

		internal static byte[] DecodeResourceSafely(long magic, Stream stream) {
			try {
				return DecodeResourceLocked(stream);
			} catch (System.Security.HostProtectionException) {
				return DecodeResource(Magic, stream);
			}
		}

		internal static byte[] DecodeResource(long magic, Stream stream) {
			Stream localStream = stream;
			MemoryStream result = null;
			// Only the first header byte carries flags, stored inverted, and the next three bytes
			// are skipped. Example: a first byte of 0xF5 gives flags 0xFF0A, which sets both bit 2
			// and bit 8.
			ushort flags = (ushort)(~(ushort)stream.ReadByte() & 65535);

			for (int i = 1; i < 4; i++) {
				stream.ReadByte();
			}

			if ((flags & 2) != 0) {
				DESCryptoServiceProvider service = new DESCryptoServiceProvider();


				byte[] bytes = new byte[8];
				stream.Read(bytes, 0, 8);
				service.IV = bytes;

				bytes = new byte[8];
				stream.Read(bytes, 0, 8);
				bool flag = true;

				foreach (byte b in bytes) {
					if (b != 0) {
						flag = false;
						break;
					}
				}

				// When the 8 stored key bytes are all zero, the executing assembly's public key
				// token is used as the key instead.
				if (flag) {
					bytes = ResourceDecoder.GetKeyToken(Assembly.GetExecutingAssembly());
				}

				service.Key = bytes;

				loadResult.SetLength(0L);
				ICryptoTransform transform = service.CreateDecryptor();

				int inputBlockSize = transform.InputBlockSize;
				int outputBlockSize = transform.OutputBlockSize;
				byte[] outputBuffer = new byte[outputBlockSize];
				byte[] inputBuffer = new byte[inputBlockSize];
				int position = (int)stream.Position;

				// Whole blocks go through TransformBlock only while more than one block remains.
				// This leaves the final 1 to InputBlockSize bytes for TransformFinalBlock, which
				// also handles the padding.
				while ((position + inputBlockSize) < stream.Length) {
					stream.Read(inputBuffer, 0, inputBlockSize);
					int written = transform.TransformBlock(inputBuffer, 0, inputBlockSize, outputBuffer, 0);
					loadResult.Write(outputBuffer, 0, written);
					position += inputBlockSize;
				}

				stream.Read(inputBuffer, 0, (int)(stream.Length - position));
				byte[] array = transform.TransformFinalBlock(inputBuffer, 0, (int)(stream.Length - position));
				loadResult.Write(array, 0, array.Length);
				localStream = loadResult;
				localStream.Position = 0L;
				result = loadResult;
			}

			if ((flags & 8) != 0) {
				saveResult.SetLength(0L);
				// Inflates from the decrypted buffer when bit 2 was set, otherwise from the
				// original stream at its current position.
				DeflateStream inflater = new DeflateStream(localStream, CompressionMode.Decompress);
				int size = 1000;
				byte[] buffer = new byte[size];
				int read;

				do {
					read = inflater.Read(buffer, 0, size);
					if (read > 0) {
						saveResult.Write(buffer, 0, read);
					}
				} while (read >= size);

				result = saveResult;
			}

			if (result != null) {
				return result.ToArray();
			}

			byte[] remaining = new byte[stream.Length - stream.Position];
			stream.Read(remaining, 0, remaining.Length);
			return remaining;
		}
	}
}
