using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Guard sight cone: seeing a non-stealthed player restarts the level.
/// </summary>
public class Vision : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    

    private void OnTriggerEnter(Collider other)
    {
        // A stealthed player carries the Stealth tag and is not matched here.
        if (other.tag == "Player")
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
