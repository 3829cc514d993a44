/*
 * Kinds of setting controls: toggles, a separate gore toggle, sliders and combo boxes.
 */
namespace GameState.GameSettings {
	public enum SettingType {
		Toggle,
		GoreToggle,
		Slider,
		ComboBox
	};
}
