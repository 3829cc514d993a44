using GameState;
using GameState.UIModels;
using UnityEngine;

/// <summary>
/// The level camera: it looks at the map from above or at an angle (the player's choice, kept as
/// a flag), moves in while the killer's kill animation is zoomed and back out after.
/// </summary>
public class CameraBehaviour : MonoBehaviour
{
    public static CameraBehaviour Instance;

    public float Distance = 12f;
    public float ZoomedDistance = 6f;
    public float ZoomTime = 0.3f;

    public bool OverHeadView { get; private set; }
    public bool ZoomingOut { get; private set; }

    private Vector3 _focus;
    private float _zoom;
    private float _shakeUntil;
    private float _shakeStrength;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Looks at the point, in the view the player chose last.
    /// </summary>
    public void Focus(Vector3 point)
    {
        _focus = point;
        OverHeadView = GameStateBehaviour.Instance.UIGameModel.GetFlag(GameUIModel.SerializableFlag.CameraMode_Overhead.ToString()) == true;
        Place();
    }

    public void ToggleView()
    {
        OverHeadView = !OverHeadView;
        GameStateBehaviour.Instance.UIGameModel.SetFlag(GameUIModel.SerializableFlag.CameraMode_Overhead.ToString(), OverHeadView);
        Place();
        UIManager._instance._hudScreen.OnCameraModeChanged();
    }

    public void Shake(float seconds, float strength)
    {
        _shakeUntil = Time.time + seconds;
        _shakeStrength = strength;
    }

    private void LateUpdate()
    {
        var player = MapBehaviour.Instance.Player;
        bool zoomed = player != null && player.AnimationBehaviour.IsZoomed;
        _zoom = Mathf.MoveTowards(_zoom, zoomed ? 1 : 0, Time.unscaledDeltaTime / ZoomTime);
        ZoomingOut = !zoomed && _zoom > 0;
        Place();
    }

    private void Place()
    {
        transform.eulerAngles = OverHeadView ? new Vector3(90, 0, 0) : new Vector3(50, 45, 0);
        float distance = Mathf.Lerp(Distance, ZoomedDistance, _zoom);
        transform.position = _focus - transform.forward * distance;
        if (Time.time < _shakeUntil)
            transform.position += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0) * _shakeStrength;
    }
}
