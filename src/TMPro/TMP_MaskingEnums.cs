/*
 * Masking modes (off, hard, soft) and whether mask offsets are measured in percentage or pixels.
 */
namespace TMPro {
	public enum MaskingTypes {
		MaskOff,
		MaskHard,
		MaskSoft
	};

	public enum MaskingOffsetMode {
		Percentage,
		Pixel
	};
}
