/*
 * Holds per-race sprite pools set in the inspector and builds random appearances from them. Start
 * spawns one personPrefab, and that Person asks RandomLook for its Look in its own Start.
 * RandomLook picks race 0, 1 or 2, then draws each part independently from that race's lists. The
 * two legs share one index so they stay a matching pair. A dialogue name is drawn from one shared
 * list regardless of race.
 */
using System.Collections.Generic;
using UnityEngine;

public class PersonHandler : MonoBehaviour
{
    public GameObject personPrefab;

    [Header("Asian")]
    public int asian;
    public List<Sprite> aHairSprites;
    public List<Sprite> aEyesSprites, aEyeBrowSprites, aMouthSprites, aHeadSprites, aNeckSprites, aBodySprites, 
        aArmLeftSprites, aArmRightSprites, aLegLeftSprites;

    [Header("Black")]
    public int black;
    public List<Sprite> bHairSprites;
    public List<Sprite> bEyesSprites, bEyeBrowSprites, bMouthSprites, bHeadSprites, bNeckSprites, bBodySprites,
        bArmLeftSprites, bArmRightSprites, bLegLeftSprites;

    [Header("Caucasian")]
    public int caucasian;
    public List<Sprite> cHairSprites;
    public List<Sprite> cEyesSprites, cEyeBrowSprites, cMouthSprites, cHeadSprites, cNeckSprites, cBodySprites,
        cArmLeftSprites, cArmRightSprites, cLegLeftSprites;

    public List<Look> knownPersons = new List<Look>();

    public List<string> dialogueNames = new List<string>();

    /// <summary>
    /// Indexed with the left-leg index, so each list must be at least as long as its left-leg list,
    /// with pairs at the same index.
    /// </summary>
    public List<Sprite> aLegRightSprites = new List<Sprite>();
    public List<Sprite> bLegRightSprites = new List<Sprite>();
    public List<Sprite> cLegRightSprites = new List<Sprite>();

    private void Start()
    {
        CreateRandomPerson();
    }

    private void CreateRandomPerson()
    {
        // The spawned Person finds this component through the game controller tag, so this object
        // must carry that tag.
        Instantiate(personPrefab, Vector2.zero, Quaternion.identity);
    }

    public Look RandomLook()
    {
        Look look;
        // Integer Random.Range excludes 3, giving 0, 1 or 2, which match the three cases below.
        int raceType = Random.Range(0, 3);
        int legSelect = 0;

        switch (raceType)
        {
            case 0:
                // Every list indexed here must be non-empty, because Random.Range(0, 0) returns 0
                // and indexing an empty list throws.
                legSelect = Random.Range(0, aLegLeftSprites.Count);
                look = new Look(aHairSprites[Random.Range(0, aHairSprites.Count)], aEyesSprites[Random.Range(0, aEyesSprites.Count)], aHeadSprites[Random.Range(0, aHeadSprites.Count)], aNeckSprites[Random.Range(0, aNeckSprites.Count)], aBodySprites[Random.Range(0, aBodySprites.Count)],
                    aArmLeftSprites[Random.Range(0, aArmLeftSprites.Count)], aArmRightSprites[Random.Range(0, aArmRightSprites.Count)], aLegLeftSprites[legSelect], aLegRightSprites[legSelect],
                    raceType, dialogueNames[Random.Range(0, dialogueNames.Count)]);
                break;
            case 1:
                legSelect = Random.Range(0, bLegLeftSprites.Count);
                look = new Look(bHairSprites[Random.Range(0, bHairSprites.Count)], bEyesSprites[Random.Range(0, bEyesSprites.Count)], bHeadSprites[Random.Range(0, bHeadSprites.Count)], bNeckSprites[Random.Range(0, bNeckSprites.Count)], bBodySprites[Random.Range(0, bBodySprites.Count)],
                    bArmLeftSprites[Random.Range(0, bArmLeftSprites.Count)], bArmRightSprites[Random.Range(0, bArmRightSprites.Count)], bLegLeftSprites[legSelect], bLegRightSprites[legSelect],
                    raceType, dialogueNames[Random.Range(0, dialogueNames.Count)]);
                break;
            case 2:
                legSelect = Random.Range(0, cLegLeftSprites.Count);
                look = new Look(cHairSprites[Random.Range(0, cHairSprites.Count)], cEyesSprites[Random.Range(0, cEyesSprites.Count)], cHeadSprites[Random.Range(0, cHeadSprites.Count)], cNeckSprites[Random.Range(0, cNeckSprites.Count)], cBodySprites[Random.Range(0, cBodySprites.Count)],
                    cArmLeftSprites[Random.Range(0, cArmLeftSprites.Count)], cArmRightSprites[Random.Range(0, cArmRightSprites.Count)], cLegLeftSprites[legSelect], cLegRightSprites[legSelect],
                    raceType, dialogueNames[Random.Range(0, dialogueNames.Count)]);
                break;
            default:
                look = new Look();
                Debug.LogWarning("EVERYTHING IS FUUUUCKED!!!");
                break;
        }

        return look;
    }
}
