using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the votes that people cast, one a person: a later vote replaces the earlier.
/// </summary>
public class GameController : MonoBehaviour
{
    public Dictionary<Transform, bool> votes = new Dictionary<Transform, bool>();

    public void Vote(bool vote, Transform voter)
    {
        votes[voter] = vote;
        Debug.Log(voter.gameObject.name + " votes " + (vote ? "yes" : "no"));
    }
}
