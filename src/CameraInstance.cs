/*
 * Registers its camera with CameraManager under a type while enabled and deregisters it when
 * disabled. Both steps are skipped if no CameraManager instance exists yet.
 */
using System;
using UnityEngine;

public class CameraInstance : MonoBehaviour
{
	#region Nested Types

	public enum Type
	{
		Level,
		Cutscene,
		UI,
		Characters,
	}

	#endregion

	#region Unity lifecycle

	void OnEnable()
	{
		if (CameraManager._instance)
		{
			CameraManager._instance.RegisterCamera(this, _type);
		}
	}

	void OnDisable()
	{
		if (CameraManager._instance)
		{
			CameraManager._instance.Deregister(this, _type);
		}
	}

	#endregion

	#region Editor Fields

	[SerializeField] public Type _type;
	[SerializeField] public Camera _camera;

	#endregion
}
