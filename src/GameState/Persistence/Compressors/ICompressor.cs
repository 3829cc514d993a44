/*
 * Declares a string-to-string compressor whose Type names its CompressionType, pairing Compress
 * with Decompress for that format.
 */
namespace GameState.Persistence.Compressors {
	public interface ICompressor {
		CompressionType Type { get; }

		string Compress( string input );

		string Decompress( string compressedInput );
	}
}
