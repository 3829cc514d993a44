/*
 * On entering this animator state, tells the title screen, cast to UITitleScreen, that it is idle.
 */
using UnityEngine;

public class AnimState_TitleScreenIdle : StateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        UITitleScreen page = UIManager._instance._titleScreen as UITitleScreen;
        page.OnTitleScreenIdle();
    }
}
