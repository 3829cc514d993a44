/*
 * Level runner for exercising the level flow. Setting a level does nothing and starting play loads
 * MainScene additively. Winning and failing both just show the bonus screen, and leaving unloads
 * MainScene asynchronously and returns the UI to the frontend.
 */
using GameState.Levels;
using UnityEngine.SceneManagement;

namespace GameState.Mocks
{
    public class MockLevelRunnerBehaviour : MockLevelRunnerBase
    {
        protected override void SetLevel()
        {    
        }

        protected override void StartPlay()
        {
			SceneManager.LoadScene("MainScene", LoadSceneMode.Additive);
        }

        protected override void WinLevel()
        {
			UIManager._instance._bonusScreen.Show();
        }

        protected override void Fail(MapBehaviour.DeathType deathType)
        {
			UIManager._instance._bonusScreen.Show();
        }

        protected override void Leave()
        {
			SceneManager.UnloadSceneAsync("MainScene");
			UIManager._instance.ReturnToFrontend();
        }
    }
}
