/*
 * Runs the grid-stepping player as a three-state machine and handles the level keys. From
 * STATIONARY, an arrow key picks a destination one unit away and switches to MOVING. Velocity then
 * steers toward that destination until the player is close enough to snap onto the grid and stop.
 * Standing still for 1.5 seconds enters SHADOWMELD, which retags the object "Stealth", so Vision,
 * which checks only for "Player", ignores it while lasers still react. Exit reaches the player
 * through the static instance set in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public enum PlayerState
{
    STATIONARY,
    MOVING,
    SHADOWMELD
};
public class Player : MonoBehaviour
{
    public static Player instance;
    public bool inGoal;
    public Vector3 destination;
    public float speed;
    public float timeToMove = 0.3f; // time needed to make decision after staying stationary 
    public float timeOfMove;
    public PlayerState playerState;
    public float timeStationary; // time spent without moving -> leads to shadowmeld
	public Material shadowmeldMaterial;
	public Material playerMaterial;


	void Start()
	{
		instance = this;
		inGoal = false;
		speed = 8f;
		Application.targetFrameRate = 60;
		playerState = PlayerState.STATIONARY;
		this.destination = this.transform.position;
		this.timeStationary = 0;
	}

	// Update is called once per frame
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Return) && inGoal)
		{
			int level;
			int.TryParse(SceneManager.GetActiveScene().name, out level);
			// Levels wrap at 13, so scene "12" leads to "0". A scene name that does not parse
			// leaves level at 0, so "1" loads.
			string nextLevel = ((level + 1) % 13).ToString();
			SceneManager.LoadScene(nextLevel);
		}
		if (Input.GetKeyDown(KeyCode.R))
		{
			Scene currentScene = SceneManager.GetActiveScene();
			SceneManager.LoadScene(currentScene.name);
		}
		if (Input.GetKeyDown(KeyCode.M))
		{
			SceneManager.LoadScene("0");
		}

		if (this.timeStationary >= 1.5f && this.playerState == PlayerState.STATIONARY)
		{
			this.playerState = PlayerState.SHADOWMELD;
			this.gameObject.tag = "Stealth";
		}


		if (this.playerState == PlayerState.SHADOWMELD)
		{
			GetComponent<MeshRenderer>().material = shadowmeldMaterial;
			// Arrow keys are checked in the order left, right, up, down, so only the first held
			// key sets the one-unit destination, and leaving shadowmeld restores the "Player" tag.
			if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
			{
				this.destination = this.transform.position;
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					this.destination.x = Mathf.Round(this.transform.position.x - 1);
				}
				else if (Input.GetKey(KeyCode.RightArrow))
				{
					this.destination.x = Mathf.Round(this.transform.position.x + 1);
				}
				else if (Input.GetKey(KeyCode.UpArrow))
				{
					this.destination.z = Mathf.Round(this.transform.position.z + 1);
				}
				else if (Input.GetKey(KeyCode.DownArrow))
				{
					this.destination.z = Mathf.Round(this.transform.position.z - 1);
				}
				this.playerState = PlayerState.MOVING;
				this.timeOfMove = Time.time;
				this.gameObject.tag = "Player";
			}
		}
		else if (this.playerState == PlayerState.STATIONARY)
		{
			GetComponent<MeshRenderer>().material = playerMaterial;
			// timeStationary grows only in this state and is reset in MOVING, so the 1.5-second
			// shadowmeld timer restarts after every move.
			this.timeStationary += Time.deltaTime;
			if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.DownArrow))
			{
				this.destination = this.transform.position;
				if (Input.GetKey(KeyCode.LeftArrow))
				{
					this.destination.x = Mathf.Round(this.transform.position.x - 1);
				}
				else if (Input.GetKey(KeyCode.RightArrow))
				{
					this.destination.x = Mathf.Round(this.transform.position.x + 1);
				}
				else if (Input.GetKey(KeyCode.UpArrow))
				{
					this.destination.z = Mathf.Round(this.transform.position.z + 1);
				}
				else if (Input.GetKey(KeyCode.DownArrow))
				{
					this.destination.z = Mathf.Round(this.transform.position.z - 1);
				}
				this.playerState = PlayerState.MOVING;
				this.timeOfMove = Time.time;
			}
		}
		else if (this.playerState == PlayerState.MOVING)
		{
			GetComponent<MeshRenderer>().material = playerMaterial;
			this.timeStationary = 0;
			// If a move takes longer than timeToMove (0.3 s by default), for example when the
			// player is blocked, the destination is re-aimed at the nearest grid cell and the
			// timer restarts, so the player settles instead of pushing forever.
			if (Time.time - this.timeOfMove > this.timeToMove)
			{
				// snap to grid
				this.destination.x = Mathf.Round(this.transform.position.x);
				this.destination.z = Mathf.Round(this.transform.position.z);
				timeOfMove = Time.time;
			}

			Vector3 direction = this.destination - this.transform.position;
			// Arrival is judged against one frame's travel: at 8 units per second and 60 fps that
			// is about 0.13 units, so a one-unit step takes about eight frames.
			if (direction.magnitude < this.speed * Time.deltaTime)
			{
				// Move to the grid
				Vector3 gridPosition = this.transform.position;
				gridPosition.x = Mathf.Round(this.destination.x);
				// y is rounded as well, and only x and z velocity are cleared, which leaves the
				// vertical speed from gravity in place.
				gridPosition.y = Mathf.Round(this.transform.position.y);
				gridPosition.z = Mathf.Round(this.destination.z);
				this.transform.position = gridPosition;

				Vector3 velocity = GetComponent<Rigidbody>().velocity;
				velocity.x = 0;
				velocity.z = 0;
				GetComponent<Rigidbody>().velocity = velocity;

				this.playerState = PlayerState.STATIONARY;
			}
			else
			{
				Vector3 velocity = GetComponent<Rigidbody>().velocity;
				velocity.x = direction.normalized.x * this.speed;
				velocity.z = direction.normalized.z * this.speed;
				GetComponent<Rigidbody>().velocity = velocity;
			}
		}
	}

}
