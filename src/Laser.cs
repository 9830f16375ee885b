/*
 * Reloads the current scene when an object tagged "Player" or "Stealth" touches the laser. With
 * intervals set, the laser cycles between its starting position and a hidden one 30 units down z.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Laser : MonoBehaviour
{
    public bool intervals;
    public float timeAlive;
    private Vector3 initPosition; // starting position
    private Vector3 offCamera; // place of hiding
    // Use this for initialization
    void Start()
    {
        this.initPosition = this.transform.position;
        offCamera = initPosition;
        offCamera.z -= 30;
        offCamera.z = Mathf.Round(offCamera.z);
    }

    // Update is called once per frame
    void Update()
    {
        if (intervals)
        {
            // While timeAlive is between 4 and 8 seconds the laser is hidden; at 8 it returns and
            // the clock restarts, so it stays shown for about four seconds and hidden for about
            // four.
            if (timeAlive > 4f && timeAlive < 8f)
            {
                this.transform.position = offCamera;
            }
            if (timeAlive >= 8f)
            {
                this.transform.position = initPosition;
                timeAlive = 0;
            }
            timeAlive += Time.deltaTime;

        }
    }

    // Laser is trigger
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Stealth")
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
