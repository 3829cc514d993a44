/*
 * Holds plain data types for rich-text parsing and layout. Tag and XML tag attribute records
 * locate text by start index and length and carry hash codes. Other types hold page character
 * ranges with metrics and sprite references. Enums cover texture mapping, vertex order, render
 * flags, element type, tag value kinds, units and alignment.
 */
namespace TMPro {
	/// <summary>
	/// Struct used for Tags
	/// </summary>
	public struct TagAttribute {
		public int startIndex;
		public int length;
		public int hashCode;
	}

	/// <summary>
	/// Records one parsed attribute: the name's hash, the value's TagType, and the value's start
	/// index, length and hash in the source text.
	/// </summary>
	public struct XML_TagAttribute {
		public int nameHashCode;
		public TagType valueType;
		public int valueStartIndex;
		public int valueLength;
		public int valueHashCode;
	}

	/// <summary>
	/// Structure containing Page information for the given page.
	/// </summary>
	public struct TMP_PageInfo {
		public int firstCharacterIndex;
		public int lastCharacterIndex;
		public float ascender;
		public float baseLine;
		public float descender;
	}

	/// <summary>
	/// Struct used for MSDF Sprite and Color Tags.
	/// </summary>
	public struct TMP_SpriteInfo {
		public int spriteIndex;
		public int characterIndex;
		public int vertexIndex;
	}


	/// <summary>
	/// Texture mapping choices: per character, line or paragraph, or MatchAspect.
	/// </summary>
	public enum TextureMappingOptions {
		Character,
		Line,
		Paragraph,
		MatchAspect
	};


	public enum VertexSortingOrder {
		Normal,
		Reverse
	};


	/// <summary>
	/// DontRender is zero and Render sets all eight low bits.
	/// </summary>
	public enum TextRenderFlags {
		DontRender = 0x0,
		Render = 0xFF
	}


	public enum TMP_TextElementType {
		Character,
		Sprite
	}

	/// <summary>
	/// Each non-None value is a distinct power of two, so each kind occupies its own bit.
	/// </summary>
	public enum TagType {
		None = 0x0,
		NumericalValue = 0x1,
		StringValue = 0x2,
		ColorValue = 0x4
	};

	public enum TagUnits {
		Pixels,
		FontUnits,
		Percentage
	}

	/// <summary>
	/// Horizontal flags use bits 0x1 to 0x20, below every vertical flag, so no horizontal and
	/// vertical value share a bit.
	/// </summary>
	[System.Flags]
	public enum _HorizontalAlignmentOptions {
		Left = 0x1,
		Center = 0x2,
		Right = 0x4,
		Justified = 0x8,
		Flush = 0x10,
		Geometry = 0x20
	}

	/// <summary>
	/// Vertical flags start at 0x100, leaving the low byte to the horizontal options.
	/// </summary>
	[System.Flags]
	public enum _VerticalAlignmentOptions {
		Top = 0x100,
		Middle = 0x200,
		Bottom = 0x400,
		Baseline = 0x800,
		Geometry = 0x1000,
		Capline = 0x2000
	}

	/// <summary>
	/// Marked serializable so the regular and italic font asset pair can be stored in serialized
	/// data.
	/// </summary>
	[System.Serializable]
	public struct TMP_FontWeights {
		public TMP_FontAsset regularTypeface;
		public TMP_FontAsset italicTypeface;
	}
}
