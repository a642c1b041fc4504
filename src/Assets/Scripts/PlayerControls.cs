/*
 * Connects the on-screen buttons to one player: Move and Rotate set flags on its PlayerMovement
 * and cross-fade the matching animation. The control subscribes to the player's LoseHealth event,
 * and each time the event is raised it starts a coroutine that drains the health bar while the
 * player stays infected. When the bar empties, it hides the player and this control, passes the
 * infection on, and can end the match through the timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerControls : MonoBehaviour
{
    [SerializeField]
    private GameObject player;
    [SerializeField]
    public Image health;
    public PlayerMovement playerMovement;
    private Animation anim;

    private Manager manager;

    private void Awake()
    {
        playerMovement = player.GetComponent<PlayerMovement>();
        anim = player.GetComponent<Animation>();
        manager = FindObjectOfType<Manager>();
        playerMovement.LoseHealth += OnLoseHealth;
    }

    public void Move(bool value)
    {
        playerMovement.isMoving = value;
        if (value && !playerMovement.isInfected)
        {
            anim.CrossFade("normalRun");
        }
        if (value && playerMovement.isInfected)
        {
            anim.CrossFade("InfectedRun");
        }
    }
    public void Rotate(bool value)
    {
        playerMovement.isRotate = value;
        if (value)
        {
            anim.CrossFade("Idle");
        }
    }

    private void OnLoseHealth()
    {
        StartCoroutine(LoseHealth(health));
    }
    /// <summary>
    /// Removes 0.01 every 0.5 s of scaled time, so a full bar of 1 lasts 100 steps, about 50
    /// seconds of infection, and the loop stops as soon as the player is healed.
    /// </summary>
    IEnumerator LoseHealth(Image health)
    {
        while (playerMovement.isInfected)
        {
            health.fillAmount -= 0.01f;
            if (health.fillAmount <= 0)
            {
                DisablePlayer();
                playerMovement.LoseHealth -= OnLoseHealth;
                break;
            }
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }


    /// <summary>
    /// The player is hidden first so that setRandomInfectedPlayer and IsGameFinished, which only
    /// see active players, no longer count it.
    /// </summary>
    private void DisablePlayer()
    {
        player.SetActive(false);
        if (playerMovement.isInfected)
        {
            manager.setRandomInfectedPlayer();
        }
        gameObject.SetActive(false);
        if (manager.IsGameFinished())
        {
            manager.GameTimer.OntimerEnded();
        }
    }

    private void OnDestroy()
    {
        playerMovement.LoseHealth -= OnLoseHealth;
    }
}
