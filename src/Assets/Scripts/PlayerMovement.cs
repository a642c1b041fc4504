/*
 * Drives one player's Rigidbody from isMoving and isRotate flags set by the controls, and passes
 * infection between players on contact. A trigger with a layer 8 object is handled only if at
 * least 0.1 s has passed since the last one. A handled trigger pushes this player away, pauses its
 * movement, and, if this player is infected, infects the other player and heals this one. Becoming
 * infected plays a sneeze and sound, shows the booger object and raises LoseHealth.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Raised on each infection so that PlayerControls can start draining health.
    /// </summary>
    public System.Action LoseHealth;

    public bool isMoving;
    public bool isRotate;
    public bool isInfected;

    public Color playerColor = Color.white;

    [SerializeField]
    private GameObject booger;

    [SerializeField]
    private AudioSource SFX;

    private Rigidbody myRigid;
    [SerializeField]
    private float movmentSpeed = 8.0f;
    [SerializeField]
    private float rotationSpeed = 50f;
    [SerializeField]
    private float myforce = 0.5f;

    private Animation anim;
    private PlayerControls controls;

    /// <summary>
    /// Time since the last handled trigger, which gates repeated bumps.
    /// </summary>
    private float delta;

    [SerializeField]
    public Vector3 spwanPoint = Vector3.zero;


    private void Awake()
    {
        myRigid = GetComponent<Rigidbody>();
        anim = GetComponent<Animation>();

        // A player marked infected in the Inspector shows the booger and raises LoseHealth at
        // start.
        if (isInfected)
        {
            booger.SetActive(true);
            OnLoseHealth();
        }
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed timestep, so with the default 0.02 s
        // five steps reach the 0.1 s gate.
        delta += Time.deltaTime;
        if (isMoving && !isRotate)
        {
            float translation = movmentSpeed * Time.deltaTime;
            // Translate moves along local z, so the player runs the way it faces, and this happens
            // only when it is not rotating.
            myRigid.transform.Translate(new Vector3(0, 0, translation));
        }

        if (isRotate)
        {
            myRigid.transform.Rotate(new Vector3(0, 1, 0), rotationSpeed * Time.deltaTime);
        }
    }


    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject != this)
        {
            // The other object is read as a PlayerMovement below, so layer 8 must hold only
            // players.
            if (other.gameObject.layer == 8 && delta >= 0.1f)
            {
                delta = 0.0f;
                // The vector points from the other object to this one, so the impulse pushes this
                // player away.
                Vector3 normal = (transform.position - other.transform.position).normalized;
                StartCoroutine(Stop());
                myRigid.AddForce(normal * myforce, ForceMode.Impulse);
                if (isInfected)
                {
                    other.gameObject.GetComponent<PlayerMovement>().gotInfected();
                    Debug.Log("name: " + other.gameObject);
                    // Only the infected side transfers the infection, so the infection moves to
                    // the other player instead of spreading.
                    gotHealed();
                }

            }

        }
    }

    private IEnumerator Stop()
    {
        isMoving = false;
        // Afterwards isMoving is set to true regardless of its value before the bump.
        yield return new WaitForSeconds(0.5f);
        isMoving = true;
    }
    public void gotInfected()
    {
        // The Animation component may be missing, but SFX and booger must be assigned.
        if (anim != null)
        {
            anim.CrossFade("Sneez");
        }
        SFX.Play();
        isInfected = true;
        booger.SetActive(true);
        OnLoseHealth();
    }
    IEnumerator wait()
    {
        yield return new WaitForSeconds(0.5f);
        if (isInfected)
        {
            booger.GetComponent<SkinnedMeshRenderer>().enabled = true;
            Debug.Log("isinfected");
        }
        yield return null;

    }
    private void gotHealed()
    {
        isInfected = false;
        booger.SetActive(false);


    }

    private void OnLoseHealth()
    {
        if (LoseHealth != null)
        {
            LoseHealth();
        }
    }


}
