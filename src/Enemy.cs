/*
 * Patrols an enemy back and forth each frame and turns it to face its travel direction. With
 * leftright set it moves along x between negX and posX; otherwise it moves along z between
 * downBound and upBound.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float speed = 1.0f;
    public float posX = 5.0f;
    public float negX = 0;
    public float upBound = 4f;
    public float downBound = -3f;
    public bool leftright = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (leftright)
        {
            Vector3 position = this.transform.position;

            position.x += this.speed * Time.deltaTime;
            this.transform.position = position;
            // The step is applied before the bound check, so the enemy may overshoot a bound by
            // one frame's step before speed turns around.
            if (position.x < this.negX)
            {
                this.speed = Mathf.Abs(this.speed);
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
            }
            else if (position.x > this.posX)
            {
                this.speed = -Mathf.Abs(this.speed);
                this.transform.rotation = Quaternion.Euler(new Vector3(180, 90, 0));

            }
        }
        else
        {
            Vector3 position = this.transform.position;

            // On this axis the step is subtracted, so a positive speed moves toward downBound, and
            // passing it makes speed negative, which sends the enemy back toward upBound.
            position.z -= this.speed * Time.deltaTime;
            this.transform.position = position;
            if (position.z < this.downBound)
            {
                this.speed = -Mathf.Abs(this.speed);
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 0));
            }
            else if (position.z > this.upBound)
            {
                this.speed = Mathf.Abs(this.speed);
                this.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));

            }
        }
    }
}
