/*
 * Leaves text unchanged in both directions, for saves stored without compression.
 */
namespace GameState.Persistence.Compressors {
	public class PlainTextCompressor : ICompressor {
		public CompressionType Type {
			get { return CompressionType.PlainText; }
		}

		public string Compress( string input ) {
			return input;
		}

		public string Decompress( string compressedInput ) {
			return compressedInput;
		}
	}
}
