/*
 * Builds a character from layered sprite renderers, gives it an appearance from a Look, and makes
 * it wander sideways between two scene markers. Awake finds the PersonHandler on the object tagged
 * as game controller. Start then applies a random Look from it when generateRandom is set, reads
 * the bounds, offsets draw order by height, picks a starting anger and begins walking. Update
 * moves toward destination, and on arrival Stop pauses and picks a new target. Clicks start a Yarn
 * dialogue, and anger picks the eyebrow and mouth sprites.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Value bundle that RandomLook fills and SetupPerson copies onto the renderers. Eyebrow and mouth
/// are absent because anger drives them.
/// </summary>
public struct Look
{
    public Sprite hair;
    public Sprite eyes;
    public Sprite head;
    public Sprite neck;
    public Sprite body;
    public Sprite armLeft;
    public Sprite armRight;
    public Sprite legLeft;
    public Sprite legRight;
    public int race;
    public string dialogueName;

    public Look(Sprite hair, Sprite eyes, Sprite head, Sprite neck, Sprite body, Sprite armLeft, Sprite armRight, 
        Sprite legLeft, Sprite legRight, int race, string dialogueName)
    {
        this.hair = hair;
        this.eyes = eyes;
        this.head = head;
        this.neck = neck;
        this.body = body;
        this.armLeft = armLeft;
        this.armRight = armRight;
        this.legLeft = legLeft;
        this.legRight = legRight;
        this.race = race;
        this.dialogueName = dialogueName;
    }
}

public class Person : MonoBehaviour
{
    [Header("Define")]
    public string dialogueName;
    public bool knownPerson = false;
    public bool isWalking = false;

    [Header("Sprites")]
    public Sprite redEyes;
    public Sprite[] eyeBrows;
    public Sprite[] mouthes;
    public SpriteRenderer hair, eyes, eyeBrow, mouth, head, neck, body,
        armLeft, armRight, legLeft, legRight;

    private PersonHandler personHandler;
    private Look look;
    private Animator anim;

    /// <summary>
    /// Filled from scene objects in Start. Only their x values are used, because destination keeps
    /// the current y.
    /// </summary>
    private Vector2 leftestPoint, rightestPoint, destination;

    /// <summary>
    /// Index into eyeBrows and mouthes, kept within range by AdjustAnger.
    /// </summary>
    private int anger;

    public bool generateRandom = true;

    [Header("Walking")]
    public bool canWalk = true;
    /// <summary>
    /// Scales the height step in SpriteLayeringZ so each height unit leaves a gap of 10 sorting
    /// orders.
    /// </summary>
    private int mult = 10;

    public Vector2 talkOffset = new Vector2(0, 2.5f);

    private void Awake()
    {
        personHandler = GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<PersonHandler>();
    }

    private void Start()
    {
        anim = GetComponent<Animator>();


        if (generateRandom)
        {
            // SetupPerson calls AdjustAnger, so eyeBrows and mouthes must be non-empty before this
            // runs.
            SetupPerson(personHandler.RandomLook());
        }


        leftestPoint = GameObject.Find("leftestPoint").transform.position;
        rightestPoint = GameObject.Find("rightestPoint").transform.position;

        SpriteLayeringZ();
        // Integer Random.Range excludes its maximum, so the starting anger is 0 or 1.
        AdjustAnger(Random.Range(0, 2));

        // Stop(0) chooses the first destination with no pause.
        StartCoroutine(Stop(0));
    }

    private void Update()
    {
        if (canWalk)
        {
            anim.SetBool("IsWalking", isWalking);

            if (isWalking)
            {
                // Moves at 2 units per second.
                transform.position = Vector2.MoveTowards(transform.position, destination, 2 * Time.deltaTime);

                // MoveTowards returns the target itself once it is within one step, so this test
                // is eventually met.
                if ((Vector2)transform.position == destination)
                {
                    // Stop clears isWalking at once, so this branch starts only one coroutine per
                    // arrival. The next target follows after a 2-second pause.
                    StartCoroutine(Stop(2));
                }
            }
        }
        else
        {
            anim.SetBool("IsWalking", false);
        }
    }

    IEnumerator Stop(float stopTime)
    {
        isWalking = false;

        yield return new WaitForSeconds(stopTime);

        destination = new Vector2(Random.Range(leftestPoint.x, rightestPoint.x), transform.position.y);

        isWalking = true;
    }

    private void OnMouseDown()
    {
        // Once RedEyes has been called, clicks no longer start a talk.
        if (eyes.sprite != redEyes)
        {
            // Cancels a pending Stop so it cannot set isWalking back to true during the talk.
            // Within this class nothing restarts walking afterward.
            StopAllCoroutines();
            isWalking = false;

            Talk();
        }

    }

    private void OnMouseUp()
    {
        // As in OnMouseDown: a red-eyed person was not stopped, so it keeps walking.
        if (eyes.sprite != redEyes)
        {
            isWalking = false;
        }
    }

    private void SpriteLayeringZ()
    {
        // For example, y = 1.234 gives 124, so 1240 is subtracted from each order. Lower people
        // draw in front, and the parts keep their relative order. This runs once, which holds
        // because walking keeps y fixed.
        int height = Mathf.CeilToInt(transform.position.y * 100);

        hair.sortingOrder -= height * mult;
        eyes.sortingOrder -= height * mult;
        eyeBrow.sortingOrder -= height * mult;
        mouth.sortingOrder -= height * mult;

        head.sortingOrder -= height * mult;
        neck.sortingOrder -= height * mult;
        body.sortingOrder -= height * mult;
        armLeft.sortingOrder -= height * mult;
        armRight.sortingOrder -= height * mult;
        legLeft.sortingOrder -= height * mult;
        legRight.sortingOrder -= height * mult;
    }

    public void SetupPerson(Look look)
    {
        // Only the sprites and dialogue name are read from the stored look here.
        this.look = look;

        hair.sprite = look.hair;
        eyes.sprite = look.eyes;
        head.sprite = look.head;
        neck.sprite = look.neck;
        body.sprite = look.body;
        armLeft.sprite = look.armLeft;
        armRight.sprite = look.armRight;
        legLeft.sprite = look.legLeft;
        legRight.sprite = look.legRight;

        dialogueName = look.dialogueName;

        // Re-applies the clamp and refreshes eyebrow and mouth from the current anger.
        AdjustAnger(0);
    }

    public void Talk()
    {
        // Ends any running dialogue before starting this person's node.
        FindObjectOfType<Yarn.Unity.DialogueRunner>().Stop();
        FindObjectOfType<Yarn.Unity.DialogueRunner>().StartDialogue(dialogueName);
        FindObjectOfType<Yarn.Unity.DialogueUI>().SetFocusPerson(this);
        FindObjectOfType<Yarn.Unity.DialogueUI>().SetTalkPos(transform.position, talkOffset);
    }

    public void AdjustAnger(int adj)
    {
        anger += adj;

        // Clamps to the mouth count. For example, with 3 mouths, anger 1 plus 5 becomes 2.
        // eyeBrows uses the same index, so it must be at least as long.
        if(anger > mouthes.Length - 1)
        {
            anger = mouthes.Length - 1;
        }
        else if(anger < 0)
        {
            anger = 0;
        }

        eyeBrow.sprite = eyeBrows[anger];
        mouth.sprite = mouthes[anger];
    }

    public void RedEyes()
    {
        eyes.sprite = redEyes;
    }

    public void Vote()
    {
        // Reports true only when anger is exactly zero.
        GameObject.FindGameObjectWithTag(Tags.gameController).GetComponent<GameController>().Vote(anger == 0, transform);
    }
}
