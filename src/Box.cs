/*
 * Keeps a physics-driven box on the integer grid and tracks what it touches. Update stops sideways
 * drift while the box falls and rounds its position once it comes to rest. The collision callbacks
 * record a lower box it lands on and a player-like body level with its top, and clear each record
 * when that contact ends.
 */
using UnityEngine;

public class Box : MonoBehaviour
{
    private Vector2 originalPos;
    private Vector2 objectBelowPos;
    private GameObject objectBelow;
    private GameObject pusher;

    // Update is called once per frame
    void Update()
    {
        // While the box has any vertical speed, its x and z velocity are dropped and only the
        // vertical part is kept, so a falling box goes straight down.
        if (GetComponent<Rigidbody>().velocity.y != 0)
        {
            GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, 0);
        }
        // Only a fully stopped box is snapped, with each axis rounded on its own, so (2.4, 1.0,
        // -0.6) becomes (2, 1, -1).
        if (GetComponent<Rigidbody>().velocity == Vector3.zero)
        {
            float roundedXPosition = Mathf.Round(transform.position.x);
            float roundedYPosition = Mathf.Round(transform.position.y);
            float roundedZPosition = Mathf.Round(transform.position.z);
            transform.position = new Vector3(roundedXPosition, roundedYPosition, roundedZPosition);
        }
        
    }


    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.GetComponent<Box>())
        {
            // Only a colliding box lower than this one is recorded in objectBelow.
            if (collision.collider.transform.position.y < transform.position.y)
            {
                objectBelowPos = collision.collider.transform.position;
                originalPos = transform.position;
                objectBelow = collision.collider.gameObject;
            }
        }
        // What if top box is being pushed by the player
        if (collision.collider.GetComponent<Player>() || collision.collider.tag == "OuterPlayer")
        {
            // A BoxCollider is read from both bodies here. The other body counts as a pusher only
            // when its top edge is within 0.4 units of this box's top, meaning the two stand at
            // roughly the same height.
            float blockTopBound = collision.collider.GetComponent<BoxCollider>().bounds.max.y;
            float blockDifference = Mathf.Abs(blockTopBound - GetComponent<BoxCollider>().bounds.max.y);
            if (blockDifference <= 0.4)
            {
                pusher = collision.collider.gameObject;
            }
        }
    }

    private void OnCollisionStay(Collision collision)
    {
        if (objectBelow && collision.collider.gameObject == objectBelow)
        {
            float x = transform.position.x;
            float y = transform.position.y;
            float z = transform.position.z;

            transform.position = new Vector3(x, y, z);
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        if (objectBelow && collision.collider.gameObject == objectBelow)
        {
            objectBelowPos = Vector2.zero;
            originalPos = Vector2.zero;
            objectBelow = null;
        }
        if (pusher && collision.collider.gameObject == pusher)
        {
            pusher = null;
        }
    }
}
