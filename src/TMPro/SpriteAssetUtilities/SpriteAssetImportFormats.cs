/*
 * Sprite asset import formats; None is zero and TexturePacker is the only format.
 */
namespace TMPro.SpriteAssetUtilities {
	public enum SpriteAssetImportFormats {
		None = 0x0,
		TexturePacker = 0x1
	}
}
