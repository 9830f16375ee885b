/*
 * Moves a door out of play and back by shifting it 30 units down the z axis, driven by switch
 * calls that raise or lower a shared counter. A standard door starts in place, while an inverted
 * one hides at Start.
 */
using UnityEngine;

public enum DoorType
{
    STANDARD,
    INVERTED
};
public class Door : MonoBehaviour
{
    public Vector3 offCamera;
    public int numSwitches;
    public int numDepressedSwitches;
    public DoorType doorType; // determines how the door opens
    private float zPosition;

    void Start()
    {
        this.zPosition = this.transform.position.z;
        this.offCamera = new Vector3(this.transform.position.x, this.transform.position.y, this.transform.position.z - 30.0f);
        if (this.doorType == DoorType.INVERTED)
        {
            this.hideDoor();
        }
    }

    /// <summary>
    /// Increments the counter, then shows a standard door or hides an inverted one at once,
    /// whatever the count.
    /// </summary>
    public void depressedSwitch()
    {
        this.numDepressedSwitches++;
        if (this.doorType == DoorType.STANDARD)
        {
            this.showDoor();
        }
        else if (this.doorType == DoorType.INVERTED)
        {
            this.hideDoor();
        }
    }
    /// <summary>
    /// Decrements the counter, and the door flips only once the count reaches zero or below, so
    /// with a starting value of 2, two switches must both be held.
    /// </summary>
    public void pressedSwitch()
    {
        this.numDepressedSwitches--;
        if (this.doorType == DoorType.STANDARD && this.numDepressedSwitches <= 0)
        {
            this.hideDoor();
        }
        else if (this.doorType == DoorType.INVERTED && this.numDepressedSwitches <= 0)
        {
            this.showDoor();
        }
    }

    void showDoor()
    {
        // The saved z is restored only when the door sits exactly at the spot captured in Start.
        if (this.transform.position == this.offCamera)
        {
            Vector3 newPosition = this.transform.position;
            newPosition.z = this.zPosition;
            this.transform.position = newPosition;
        }
    }
    void hideDoor()
    {
        if (this.transform.position != this.offCamera)
        {
            Vector3 newPosition = this.transform.position;
            newPosition.z = this.offCamera.z;
            this.transform.position = newPosition;
        }
    }

}
