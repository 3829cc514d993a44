/// <summary>
/// Each frame, activates _root when the input mode equals _mode, or when it differs if _invert is
/// set. It starts hidden at Awake.
/// </summary>
public class UIEnableForInputMode : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject _root;
    public InputManager.InputMode _mode;

    public bool _invert;

    private void Awake()
    {
        _root.SetActive(false);
    }

    private void Update()
    {
        bool set_active = (InputManager._instance.GetInputMode() == _mode);

        if(_invert == true)
        {
            set_active = !(set_active);
        }

        _root.SetActive(set_active);
    }
}
