/*
 * Infects one randomly chosen active player at startup and listens for the timer's end event to
 * decide the match. When the event fires it picks a winner colour: black if no player is active,
 * the sole player's colour if one remains, otherwise the owner of the fullest health bar. It then
 * shows the end panel, freezes time and unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Manager : MonoBehaviour
{
    /// <summary>
    /// Refreshed by setRandomInfectedPlayer and holds the players that were active at that call.
    /// </summary>
    private PlayerMovement[] players;

    public Timer GameTimer;

    [SerializeField]
    private GameObject gameEnds;
    [SerializeField]
    private Text gameEndsText;
    [SerializeField]
    private Image gameEndsColor;

    /// <summary>
    /// Collected once in Awake, so it keeps every control, including ones disabled later, for the
    /// health comparison.
    /// </summary>
    private PlayerControls[] UIControls;

    private void Awake()
    {
        UIControls = FindObjectsOfType<PlayerControls>();
        GameTimer = FindObjectOfType<Timer>();
        setRandomInfectedPlayer();
        GameTimer.timerEnded += OnGameFinshed;
    }

    private void Update()
    {
    }

    public PlayerMovement[] getActivePlayer()
    {
        // FindObjectsOfType returns only active objects, so players hidden by
        // PlayerControls.DisablePlayer drop out of this list.
        return FindObjectsOfType<PlayerMovement>();
    }
    public void setRandomInfectedPlayer()
    {
        players = getActivePlayer();
        players[Random.Range(0, players.Length)].gotInfected();
    }

    public bool IsGameFinished()
    {
        // Fewer than two active players means at most one is left.
        return FindObjectsOfType<PlayerMovement>().Length < 2;
    }
    public void OnGameFinshed()
    {
        PlayerMovement[] playerMovements = getActivePlayer();
        if (playerMovements.Length <= 0)
        {
            Debug.Log("NoOne Wins");
            gameEndsColor.color = Color.black;
            gameEndsText.text = "Color Wins";
        }
        else if (playerMovements.Length == 1)
        {
            Debug.Log("one player wins");
            gameEndsColor.color = playerMovements[0].playerColor;
            gameEndsText.text = "Color Wins";

        }
        else
        {
            Debug.Log("timer ends find winner");
            // Starts below any fill amount so the first bar always takes the lead, and the strict
            // comparison keeps the earlier index on ties: fills 0.4, 0.7, 0.7 give index 1.
            float maxHealth = int.MinValue;
            int winnerIndex = -1;
            for (int i = 0; i < UIControls.Length; i++)
            {
                float currenthealth = UIControls[i].health.fillAmount;
                if (currenthealth > maxHealth)
                {
                    maxHealth = currenthealth;
                    winnerIndex = i;
                }
            }
            if (winnerIndex > -1)
            {
                gameEndsColor.color = UIControls[winnerIndex].playerMovement.playerColor;
                Debug.Log("color: " + UIControls[winnerIndex].playerMovement.playerColor.ToString());
                gameEndsText.text = "Color Wins";
            }

        }
        gameEnds.SetActive(true);
        // A timeScale of zero stops FixedUpdate and scaled WaitForSeconds, which halts movement,
        // health drain and the timer.
        Time.timeScale = 0;

        // Unsubscribing keeps a later OntimerEnded call, such as one from DisablePlayer, from
        // running the ending again.
        GameTimer.timerEnded -= OnGameFinshed;
    }

    private void OnDestroy()
    {
        GameTimer.timerEnded -= OnGameFinshed;
    }


}
