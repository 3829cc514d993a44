using System;

/// <summary>
/// Inspector settings for tweening a Vector3; the code only declares a field of it.
/// </summary>
[Serializable]
public class UITweenVector3
{
}
