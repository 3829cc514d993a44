using UnityEngine;
using UnityEngine.UI;

namespace GameState
{
    /// <summary>
    /// The loading scene's progress bar, filled while the UI scene loads.
    /// </summary>
    public class LoadingScreenBehaviour : MonoBehaviour
    {
        public static LoadingScreenBehaviour Instance;

        public Image _progressBar;

        private void Awake()
        {
            Instance = this;
        }

        public void UpdateProgressLoadingUIWorkflow(float progress)
        {
            _progressBar.fillAmount = progress;
        }
    }
}
