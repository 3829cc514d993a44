/*
 * Caret side relative to a character, with None as zero.
 */
namespace TMPro {
	public enum CaretPosition {
		None = 0x00,
		Left = 0x01,
		Right = 0x02
	};
}
