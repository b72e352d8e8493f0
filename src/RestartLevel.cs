using UnityEngine;
using UnityEngine.SceneManagement;

public class RestartLevel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnGUI()
    {
        if (GUI.Button(new Rect(10, 10, 200, 200), "重新加载"))
        {
            // Reloads the active scene by name, so the level restarts from its scene state.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
