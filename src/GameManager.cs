/*
 * Runs a two-player round of dodging walls. Any key starts a countdown of texts. After it, a red
 * and a blue wall spawn at the top and bottom spawn points, on a shrinking interval and at rising
 * speed. Meanwhile each player steps between three fixed positions on its own vertical axis.
 * Players report collisions through the static instance, which ends the round and shows who died,
 * and the next key press reloads the scene. Coroutines handle all timing by flipping flags that
 * Update reads.
 */
using System.Collections.Generic;    
using System.Collections;    
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameManager : MonoBehaviour
{
    
    /// <summary>
    /// Set in Awake so players and walls can reach the manager without holding a reference; a later
    /// copy leaves the first one in place.
    /// </summary>
    public static GameManager instance;    

    private void Awake()
    {
        if (instance != null)    
            Destroy(this);
        else    
            instance = this;
    }

    /// <summary>
    /// True only from the first key press until the first collision; walls stop moving once it
    /// turns false.
    /// </summary>
    public bool IsPlaying { get { return gameStarted && !ended; } }

    [SerializeField] public Wall redWallPrefab;    
    [SerializeField] public Wall blueWallPrefab;
    /// <summary>
    /// Seconds until the next wall pair; it shrinks by 5% per spawn, so the waits run 3, 2.85,
    /// 2.7075 and so on.
    /// </summary>
    private float nextDelay = 3f;    
    /// <summary>
    /// Speed given to each new wall; it grows by 5% per spawn, so 0.15, 0.1575, 0.165375 and so on.
    /// </summary>
    private float currentSpeed = 0.15f;    
    /// <summary>
    /// spawnable is raised by the countdown and by each spawn delay; ended stops spawning and turns
    /// any key into a reset.
    /// </summary>
    private bool gameStarted, spawnable, ended;    

    [SerializeField] public GameObject[] initialTexts = new GameObject[4];    
    [SerializeField] public GameObject topDeadText, botDeadText, bothDeadText;    
    [SerializeField] public GameObject resetText;    
    [SerializeField] public GameObject REDplayerText, BLUEplayerText;    
    [SerializeField] public Transform topSpawn, botSpawn;    

    [SerializeField] public GameObject topPlayer, botPlayer;    
    [SerializeField] public Transform[] topPlayerPos = new Transform[3], botPlayerPos = new Transform[3];    
    /// <summary>
    /// Index into topPlayerPos or botPlayerPos, kept between 0 and 2; both players start in the
    /// middle slot.
    /// </summary>
    private byte currentTopPos = 1, currentBotPos = 1;    

    /// <summary>
    /// Seconds between lane steps, so a held stick moves a player once per 0.2 s instead of every
    /// frame.
    /// </summary>
    private const float moveCD = .2f;    
    private bool topMoving, botMoving;    

    [SerializeField] public AudioSource music;    

    //Called by players when they collide    
    public void PlayerCollided(Player p)
    {
        // A first death shows that player's own text; when a second collision arrives from either
        // player, the shared text replaces both single texts.
        if (topPlayer == p.gameObject)    
        {
            if (playersDead == 0)    
            {
                playersDead++;    
                topDeadText.SetActive(true);    
            }
            else    
            {
                botDeadText.SetActive(false);    
                topDeadText.SetActive(false);    
                bothDeadText.SetActive(true);    
            }
        }
        else if (botPlayer == p.gameObject)    
        {
            if (playersDead == 0)    
            {
                playersDead++;    
                botDeadText.SetActive(true);    
            }
            else    
            {
                botDeadText.SetActive(false);    
                topDeadText.SetActive(false);    
                bothDeadText.SetActive(true);    
            }
        }    
        else    
            Debug.LogError("WTF?");
        // Reached on every call, so any collision ends the round and offers a reset.
        ended = true;    
        resetText.SetActive(true);    
    }

    /// <summary>
    /// Only ever counted up to one; once it is nonzero, any further collision takes the both-dead
    /// branch.
    /// </summary>
    byte playersDead = 0;    

    
    private void Update()
    {
        if (gameStarted)    
        {
            //Spawn walls    
            if (spawnable && !ended)    
            {
                // Cleared before spawning so that only one pair spawns per delay; NextSpawnDelay
                // raises it again.
                spawnable = false;    
                
                Wall red = Instantiate(redWallPrefab, topSpawn.position, Quaternion.identity);    
                red.SetSpeed(currentSpeed);    
                Wall blue = Instantiate(blueWallPrefab, botSpawn.position, Quaternion.identity);    
                blue.SetSpeed(currentSpeed);    

                // The coroutine receives the delay before it shrinks nextDelay, so the first wait
                // is the full 3 s.
                StartCoroutine(NextSpawnDelay(nextDelay));    
            }

            //RED input    
            if (Input.GetAxis("Vertical_0") > .5f)    
            {
                // An axis value above 0.5 moves red up one slot and one below -0.5 moves it down;
                // the bounds stop at 2 and 0, and topMoving blocks repeats until the cooldown
                // ends.
                if (currentTopPos < 2 && !topMoving)    
                {
                    topMoving = true;    

                    currentTopPos++;    

                    topPlayer.transform.position = topPlayerPos[currentTopPos].position;    

                    StartCoroutine(TopMoveCD());    
                }
            }
            else if (Input.GetAxis("Vertical_0") < -.5f)    
            {
                if (!topMoving && currentTopPos > 0)    
                {
                    topMoving = true;    

                    currentTopPos--;    

                    topPlayer.transform.position = topPlayerPos[currentTopPos].position;    

                    StartCoroutine(TopMoveCD());    
                }
            }
            //BLUE input    
            if (Input.GetAxis("Vertical_1") > .5f)    
            {
                if (!botMoving)    
                {
                    if (currentBotPos < 2)    
                    {
                        botMoving = true;    

                        currentBotPos++;    

                        botPlayer.transform.position = botPlayerPos[currentBotPos].position;    

                        StartCoroutine(BotMoveCD());    
                    }
                }
            }
            else if (Input.GetAxis("Vertical_1") < -.5f)    
            {
                if (!botMoving && currentBotPos > 0)    
                {
                    botMoving = true;    

                    currentBotPos--;    

                    botPlayer.transform.position = botPlayerPos[currentBotPos].position;    

                    StartCoroutine(BotMoveCD());    
                }
            }

        }

        //Start game    
        if (Input.anyKeyDown)    
        {
            // Only the first key press starts the countdown; later presses do nothing here.
            if (!gameStarted)    
            {
                gameStarted = true;    
                StartCoroutine(ShowInitialTexts());    
            }
        }

        //Reset    
        if (ended)    
        {
            // Loading the scene again rebuilds every object, so all fields return to their
            // starting values.
            if (Input.anyKeyDown)    
                ResetGame();    
        }
    }

    //Delay for next spawn    
    IEnumerator NextSpawnDelay(float delay)    
    {
        //Update values    
        nextDelay *= .95f;    
        currentSpeed *= 1.05f;    

        // The values are changed before the wait, so the wait uses the value passed in, not the
        // new one.
        yield return new WaitForSeconds(delay);    
        spawnable = true;    
    }

    //Show texts with delay    
    IEnumerator ShowInitialTexts()    
    {
        // Shows the texts one after another, then hides both player labels, starts the music and
        // allows the first spawn.
        initialTexts[0].SetActive(false);    
        initialTexts[1].SetActive(true);    
        yield return new WaitForSeconds(1.5f);    
        initialTexts[1].SetActive(false);    
        initialTexts[2].SetActive(true);    
        yield return new WaitForSeconds(1.5f);    
        initialTexts[2].SetActive(false);    
        initialTexts[3].SetActive(true);    
        yield return new WaitForSeconds(0.75f);    
        initialTexts[3].SetActive(false);    
        initialTexts[4].SetActive(true);    
        yield return new WaitForSeconds(0.5f);    
        initialTexts[4].SetActive(false);    
        REDplayerText.SetActive(false);    
        BLUEplayerText.SetActive(false);    

        music.Play();    
        spawnable = true;    
    }

    //Delays for players    
    IEnumerator TopMoveCD()    
    {
        // Clears the flag only after the cooldown, so red cannot step again sooner.
        yield return new WaitForSeconds(moveCD);    
        topMoving = false;    
    }

    IEnumerator BotMoveCD()    
    {
        yield return new WaitForSeconds(moveCD);    
        botMoving = false;    
    }

    private void ResetGame()
    {
        // Reloads the scene by name, which must match the scene in the build.
        SceneManager.LoadScene("GAME");    
    }

}
