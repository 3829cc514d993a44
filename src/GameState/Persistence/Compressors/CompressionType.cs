/*
 * Tags a compressor's format: plain text, or LZMA output carried as Base64 text.
 */
namespace GameState.Persistence.Compressors {
	public enum CompressionType {
		PlainText,
		LzmaAndBase64
	}
}
