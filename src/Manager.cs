/*
 * Runs the level's HUD and game state. At start it hides marker objects and loads money from the
 * object named "_save". Each frame it shows the money, lets Escape quit, mirrors life in three
 * heart images and sets gameOver. Game over slows time and waits for Jump to reload a scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour {


	public Text text;

	public float money = 20000;
	public int throwCost = 5000;
	public int moneyBack = 2000;

    public Text gameOverText;
    public bool gameOver = false;
    public int life = 3;

    public GameObject heart1;
    public GameObject heart2;
    public GameObject heart3;

	void Start () {

        // Only the MeshRenderer is disabled, so these marker objects stay in the scene and tag
        // searches such as Badboy's cover check still find them.
        GameObject[] goInvisibles = GameObject.FindGameObjectsWithTag("invisible");
        foreach (GameObject go in goInvisibles)
        {
            MeshRenderer goRenderer = go.GetComponent<MeshRenderer>();
            goRenderer.enabled = false;
        }

        GameObject[] goCover = GameObject.FindGameObjectsWithTag("cover");
        foreach (GameObject go in goCover)
        {
            MeshRenderer goRenderer = go.GetComponent<MeshRenderer>();
            goRenderer.enabled = false;
        }

        GameObject[] goEntrances = GameObject.FindGameObjectsWithTag("entrance");
        foreach (GameObject go in goEntrances)
        {
            MeshRenderer goRenderer = go.GetComponent<MeshRenderer>();
            goRenderer.enabled = false;
        }

        GameObject[] goCheckPoints = GameObject.FindGameObjectsWithTag("checkpoint");
        foreach (GameObject go in goCheckPoints)
        {
            MeshRenderer goRenderer = go.GetComponent<MeshRenderer>();
            goRenderer.enabled = false;
        }

		// Replaces the inspector default with the saved amount.
		money = GameObject.Find ("_save").GetComponent<save> ().money;
	}


	void Update () {

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

		text.text = money.ToString() + " $";

        // A life above 3 matches no branch, so the hearts and gameOver keep their last state.
        if (life == 3)
        {
            heart1.GetComponent<Image>().enabled = true;
            heart2.GetComponent<Image>().enabled = true;
            heart3.GetComponent<Image>().enabled = true;
            gameOver = false;
        }

        if (life == 2)
        {
            heart1.GetComponent<Image>().enabled = true;
            heart2.GetComponent<Image>().enabled = true;
            heart3.GetComponent<Image>().enabled = false;
            gameOver = false;
        }

        if (life == 1)
        {
            heart1.GetComponent<Image>().enabled = true;
            heart2.GetComponent<Image>().enabled = false;
            heart3.GetComponent<Image>().enabled = false;
            gameOver = false;
        }

        if (life <= 0)
        {
            heart1.GetComponent<Image>().enabled = false;
            heart2.GetComponent<Image>().enabled = false;
            heart3.GetComponent<Image>().enabled = false;
            gameOver = true;
        }


        if (gameOver)
        {
            // At 0.2, Time.deltaTime shrinks to a fifth, so everything moving by it slows down.
            // Input is still read every frame.
            Time.timeScale = 0.2f;

            gameOverText.enabled = true;
            if(Input.GetButtonDown("Jump"))
                {
                // Loads the scene named "debug" when Jump is pressed.
                Application.LoadLevel("debug");
            }
        
        }
        else
        {
            // timeScale is reset every frame while not over, so leaving game over restores normal
            // speed.
            Time.timeScale = 1f;
            gameOverText.enabled = false;
        }
    }
}
