/// <summary>
/// Each frame, checks whether the animator's base layer is in the state named _animState_Idle, and
/// if so destroys the marker's own GameObject.
/// </summary>
public class UIDeathMarker : UnityEngine.MonoBehaviour
{
    public TMPro.TextMeshPro _text;
    public UnityEngine.Animator _animator;
    public string _animState_Idle = "Idle";

    private void Update()
    {
        MaybeDestroyGameObject();
    }

    private void MaybeDestroyGameObject()
    {
        if (_animator.GetCurrentAnimatorStateInfo(0).IsName(_animState_Idle) == false)
        {
            return;
        }

        UnityEngine.Object.Destroy(gameObject);
    }
}
