/*
 * Turns save text into a compact printable string and back; Decompress reads back the header that
 * Compress writes in front of the compressed bytes.
 */
using System;
using System.IO;
using System.Text;
using SharpCompress.Compressors.LZMA;

namespace GameState.Persistence.Compressors {
	/// <summary>
	/// LZMA in the .lzma layout (5 bytes of encoder properties, the 8-byte uncompressed length, then
	/// the stream) over the UTF-8 text, carried as Base64.
	/// </summary>
	public class LzmaAndBase64Compressor : ICompressor {
		public CompressionType Type {
			get { return CompressionType.LzmaAndBase64; }
		}

		public string Compress( string input ) {
			var bytes = Encoding.UTF8.GetBytes( input );
			using ( var output = new MemoryStream() ) {
				// The inner using must end, which disposes the LzmaStream, before output.ToArray
				// runs, so that the encoder's last bytes reach output.
				using ( var lzma = new LzmaStream( LzmaEncoderProperties.Default, false, output ) ) {
					output.Write( lzma.Properties, 0, lzma.Properties.Length );
					// BitConverter uses the machine's byte order, and reading the length back with
					// BitConverter.ToInt64 uses the same order.
					output.Write( BitConverter.GetBytes( (long)bytes.Length ), 0, 8 );
					lzma.Write( bytes, 0, bytes.Length );
				}
				return Convert.ToBase64String( output.ToArray() );
			}
		}

		public string Decompress( string compressedInput ) {
			var data = Convert.FromBase64String( compressedInput );
			var properties = new byte[5];
			Array.Copy( data, properties, 5 );
			var length = BitConverter.ToInt64( data, 5 );
			// Offset 13 skips the 5 property bytes and the 8-byte length; the remaining
			// data.Length - 13 bytes are the compressed stream.
			using ( var input = new MemoryStream( data, 13, data.Length - 13 ) )
			using ( var lzma = new LzmaStream( properties, input, data.Length - 13, length ) )
			using ( var reader = new StreamReader( lzma, Encoding.UTF8 ) ) {
				return reader.ReadToEnd();
			}
		}
	}
}
