/// <summary>
/// Once at Awake and then every frame, activates the objects in _enableList and deactivates those
/// in _invertEnableList while a controller is active, and does the reverse otherwise.
/// </summary>
public class UIEnableForController : UnityEngine.MonoBehaviour
{
    public System.Collections.Generic.List<UnityEngine.GameObject> _enableList = new System.Collections.Generic.List<UnityEngine.GameObject>();
    public System.Collections.Generic.List<UnityEngine.GameObject> _invertEnableList = new System.Collections.Generic.List<UnityEngine.GameObject>();

    private void Awake()
    {
        Refresh();
    }

    private void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        // This is read once per refresh, so both lists always switch on the same value.
        bool is_in_controller_mode = InputManager._instance.IsControllerActive();

        foreach (UnityEngine.GameObject game_object in _enableList)
        {
            game_object.SetActive(is_in_controller_mode);
        }

        foreach (UnityEngine.GameObject game_object in _invertEnableList)
        {
            game_object.SetActive(!is_in_controller_mode);
        }
    }
}
