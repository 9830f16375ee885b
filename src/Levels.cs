/*
 * Starts level "1" on Return and lets other code load a level by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levels : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            SceneManager.LoadScene("1");
        }
    }
    public void loadLevel(string level)
    {
        int levelNum;
        if (int.TryParse(level, out levelNum)) {
            // Only names that parse as integers below 13 are loaded, and anything else is ignored.
            if (levelNum < 13)
            {
                SceneManager.LoadScene(level);
            }
        }
    }

}
