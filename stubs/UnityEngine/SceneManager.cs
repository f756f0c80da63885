// Stand-in for the Unity engine's scene loading, not Unity itself.
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // The scene is built anew at the end of the frame.
    public static void LoadScene(string sceneName) => PlayerLoop.sceneToLoad = sceneName;
}
