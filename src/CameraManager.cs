using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Arranges clear flags, depth and enabled state for the level, UI, character and cutscene cameras.
/// </summary>
public class CameraManager : MonoBehaviour
{
	#region Unity lifecycle

	void Awake()
	{
		// A later instance replaces the earlier one as the static reference.
		_instance = this;
	}

	#endregion

	#region Public methods

	public void RegisterCamera(CameraInstance camera, CameraInstance.Type type)
	{
		switch (type)
		{
			// Level, character and UI slots each hold one camera; registering another replaces it,
			// while cutscene cameras are collected in a list.
			case CameraInstance.Type.Level: _levelCamera = camera; break;
			case CameraInstance.Type.Cutscene: _cutsceneCamera.Add(camera); break;
			case CameraInstance.Type.Characters: _characterCamera = camera; break;
			case CameraInstance.Type.UI: _uiCamera = camera; break;
		}
		UpdateClearFlags();
	}
	
	public void Deregister(CameraInstance camera, CameraInstance.Type type)
	{
		switch (type)
		{
			// Deregistering clears the slot only while this camera holds it.
			case CameraInstance.Type.Level: if (_levelCamera == camera) _levelCamera = null; break;
			case CameraInstance.Type.Cutscene: _cutsceneCamera.Remove(camera); break;
			case CameraInstance.Type.Characters: if (_characterCamera == camera) _characterCamera = null; break;
			case CameraInstance.Type.UI: if (_uiCamera == camera) _uiCamera = null; break;
		}
		UpdateClearFlags();
	}

	#endregion
	
	#region Private methods
	
	/// <summary>
	/// Called after every change so the flags always match the current set of cameras and the kill
	/// mode.
	/// </summary>
	void UpdateClearFlags()
	{
		if (_levelCamera)
		{
			// Level camera should clear everything, and render at the bottom depth.
			_levelCamera._camera.clearFlags = CameraClearFlags.Color;
			_levelCamera._camera.depth = 0;

			//Level camera should be disabled if a cutscene is occuring
			_levelCamera._camera.enabled = _cutsceneCamera.Count <= 0;
		}

		if (_uiCamera)
		{
			// UI camera should not clear anything if it is rendering behind the level or cutscene cameras,
			// or clear color if it is rendering by itself.
			_uiCamera._camera.clearFlags =
				_levelCamera || _cutsceneCamera.Count > 0
					? CameraClearFlags.Nothing
					: CameraClearFlags.Color;
			// UI camera should render on top of the level and cutscene cameras (even if no level camera)
			_uiCamera._camera.depth = 3;
		}
		
		if (_characterCamera)
		{
			//Character camera should clear depth and render at the highest depth
			//The character rendering only happens during the kill cam
			_characterCamera._camera.clearFlags = CameraClearFlags.Depth;
			_characterCamera._camera.depth = 4;

			//Character camera should only not be disabled when during kill cam
			_characterCamera._camera.enabled = _finalKillMode;
		}

		if (_cutsceneCamera.Count > 0)
		{
			// Under the cutscene, all cutscenes should clear skybox or color,
			// depending on if they have a skybox or not.
			foreach (CameraInstance cutsceneCamera in _cutsceneCamera)
			{
				var clearFlags =
					cutsceneCamera._camera.GetComponent<Skybox>()
						? CameraClearFlags.Skybox
						: CameraClearFlags.Color;
				cutsceneCamera._camera.clearFlags = clearFlags;
				// Cutscene cameras share depth 0 with the level camera, which is disabled while
				// any cutscene runs.
				cutsceneCamera._camera.depth = 0;
			}
		}
	}
	/// <summary>
	/// Character camera renders only while this is enabled; the flag is kept even when no character
	/// camera is registered yet.
	/// </summary>
	public void DoFinalKill(bool enabled)
	{
		_finalKillMode = enabled;
		UpdateClearFlags();
	}

	#endregion

	#region Editor fields
	
	[SerializeField] private CameraInstance _levelCamera, _uiCamera, _characterCamera;
	[SerializeField] private List<CameraInstance> _cutsceneCamera = new List<CameraInstance>();
	[SerializeField] private bool _finalKillMode = false;

	#endregion

	public static CameraManager _instance;
}
