using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen: asks for its ad, then loads the scene.
/// </summary>
public class Loading : MonoBehaviour
{
    public void LoadScene(string sceneName)
    {
        AdsManager.Instance.OnLoading();
        SceneManager.LoadScene(sceneName);
    }

    public void LoadScene(int sceneIndex)
    {
        AdsManager.Instance.OnLoading();
        SceneManager.LoadScene(sceneIndex);
    }
}
