/// <summary>
/// Each frame, keeps _root active only while a controller is active, or only while none is when
/// _invert is set. It starts hidden at Awake.
/// </summary>
public class UIEnableForGamepad : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject _root;

    public bool _invert;

    private void Awake()
    {
        _root.SetActive(false);
    }

    private void Update()
    {
        bool is_in_controller_mode = InputManager._instance.IsControllerActive();

        bool set_active = (_invert == true && is_in_controller_mode == false) || (_invert == false && is_in_controller_mode == true);

        _root.SetActive(set_active);
    }
}
