/*
 * Counts how many "Player" or "Box" objects stand on a pressure switch and reports to its door.
 * The first arrival calls the door's pressedSwitch. Once no objects remain, Update calls
 * depressedSwitch and resets the material, unless timeToStayPressed is negative.
 */
using UnityEngine;

public enum SwitchState
{
    PRESSED,
    DEPRESSED
};
public class Switch : MonoBehaviour
{
    public GameObject switchPrefab;
    public GameObject doorInstance;
    public Material pressedMaterial;
    public Material dePressedMaterial;
    public SwitchState state = SwitchState.DEPRESSED;
    public int entitiesOnSwitch;
    public float timeToStayPressed; // -1 means it will stay pressed forever
    public float timeOfLastPress;

    // Use this for initialization
    void Start()
    {
        GetComponent<SpriteRenderer>().material = dePressedMaterial;
    }

    // Update is called once per frame
    void Update()
    {
        // Release is handled here rather than in OnTriggerExit, so the door is told on the next
        // Update after the count reaches zero, and a negative timeToStayPressed keeps the switch
        // down for good.
        if(this.state == SwitchState.PRESSED && this.entitiesOnSwitch == 0 && this.timeToStayPressed >= 0)
        {
            GetComponent<SpriteRenderer>().material = dePressedMaterial;
            this.doorInstance.GetComponent<Door>().depressedSwitch();
            this.state = SwitchState.DEPRESSED;

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Box")
        {
            entitiesOnSwitch += 1;
            // Only the first entity counts as a press, so a player stepping onto a switch that
            // already holds a box just raises the count.
            if (this.entitiesOnSwitch > 1)
            {
                return;
            }
            if (this.state == SwitchState.DEPRESSED)
            {
                GetComponent<SpriteRenderer>().material = pressedMaterial;
                this.doorInstance.GetComponent<Door>().pressedSwitch();
                this.state = SwitchState.PRESSED;
            }
        }

    }
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" || other.tag == "Box")
        {
            entitiesOnSwitch -= 1;
            if (this.entitiesOnSwitch > 0)
            {
                return;
            }

        }
    }
}
