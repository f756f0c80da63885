/*
 * Scrolls the credits left by 3 units per frame; any key loads the game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class creditsMove : MonoBehaviour
{

    Vector3 step = new Vector3(3f, 0f, 0f);
    private void Update()
    {
        this.transform.position -= step;
        if(Input.anyKeyDown)
        {
            SceneManager.LoadScene("GAME");
        }
    }
}
