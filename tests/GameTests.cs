/*
 * Drives the scene from Example.LoadScene with frames of 0.02 s, and seeds Random first so that
 * each spawn repeats from run to run. Each test checks one rule of the game from outside. The
 * rules are the spawn look, wandering with pauses, drawing order, clicks that start a
 * conversation, anger limits and votes.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Yarn.Unity;
using Object = UnityEngine.Object;

/// <summary>
/// One class, so the tests run one at a time over the static scene.
/// </summary>
public class GameTests
{
    private static Person Spawn(int seed)
    {
        // Seeded before the scene loads, so every random draw made while spawning follows the
        // seed.
        UnityEngine.Random.InitState(seed);
        Example.LoadScene();
        Frames(2);
        return Object.FindObjectOfType<Person>();
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.Frame(0.02f);
        }
    }

    [Fact]
    public void SpawnsWithRandomLook()
    {
        for (int seed = 0; seed < 8; seed++)
        {
            Person p = Spawn(seed);
            Assert.Equal(new Vector3(), p.transform.position);
            // Brow and mouth show the anger; every other part is from one race's pools.
            Assert.Single(Example.Parts(p).Where(part => part.Item2 != p.eyeBrow && part.Item2 != p.mouth)
                .Select(part => part.Item2.sprite.name[0]).Distinct());
            // Sprite names end in their pool index, so equal last characters mean both legs use
            // the same entry.
            Assert.Equal(p.legLeft.sprite.name[^1], p.legRight.sprite.name[^1]);
            Assert.Contains(p.dialogueName, Object.FindObjectOfType<PersonHandler>().dialogueNames);
            // The mouth's index in its pool stands for the anger; a fresh person must be at 0 or
            // 1, with brows from the same index.
            int anger = Array.IndexOf(p.mouthes, p.mouth.sprite);
            Assert.InRange(anger, 0, 1);
            Assert.Same(p.eyeBrows[anger], p.eyeBrow.sprite);
        }
    }

    [Fact]
    public void WandersBetweenThePoints()
    {
        Person p = Spawn(1);
        Animator anim = p.GetComponent<Animator>();
        float x = p.transform.position.x, stopped = 0;
        int stops = 0;
        for (int i = 0; i < 1000; i++)
        {
            Engine.Frame(0.02f);
            float now = p.transform.position.x;
            Assert.InRange(now, -5f, 5f);
            // At most 0.04 per 0.02 s frame, that is 2 units a second, plus slack for float
            // rounding.
            Assert.InRange(Math.Abs(now - x), 0f, 0.0401f);
            Assert.Equal(now != x, anim.GetBool("IsWalking"));
            if (now != x && stopped > 0)
            {
                // stopped adds 0.02 for each still frame, so a pause that ends must have lasted
                // about 100 frames, 2 s.
                Assert.InRange(stopped, 2f, 2.05f);
                stops++;
            }
            stopped = now == x ? stopped + 0.02f : 0;
            x = now;
        }
        // At least two pauses must end within 1000 frames, 20 s of game time.
        Assert.True(stops > 1);
    }

    [Fact]
    public void HigherPersonIsDrawnBehind()
    {
        Example.LoadScene();
        GameObject prefab = Object.FindObjectOfType<PersonHandler>().personPrefab;
        // Instantiated outside a frame, the copy is in the next frame's snapshot, so one frame
        // gives it Start and Update.
        Person p = Object.Instantiate(prefab, new Vector2(0, 1.234f), Quaternion.identity).GetComponent<Person>();
        Frames(1);
        // At y = 1.234 every part must get the same order, -1240.
        Assert.All(Example.Parts(p), part => Assert.Equal(-1240, part.Item2.sortingOrder));
    }

    [Fact]
    public void ClickTalksUnlessEyesAreRed()
    {
        Person p = Spawn(2);
        // Waits for a pause so the click lands on a person standing still.
        do
        {
            Frames(1);
        }
        while (p.isWalking);
        Vector2 at = p.transform.position;
        p.gameObject.SendMessage("OnMouseDown");
        p.gameObject.SendMessage("OnMouseUp");
        DialogueRunner runner = Object.FindObjectOfType<DialogueRunner>();
        DialogueUI box = Object.FindObjectOfType<DialogueUI>();
        Assert.True(runner.IsDialogueRunning);
        Assert.Equal(p.dialogueName, runner.CurrentNodeName);
        Assert.Same(p, box.focusPerson);
        Assert.True(at + p.talkOffset == box.transform.position);
        // 150 frames are 3 s, longer than a 2 s pause, yet the person in conversation must not
        // move.
        Frames(150);
        Assert.True(at == p.transform.position);

        runner.Stop();
        p.RedEyes();
        p.gameObject.SendMessage("OnMouseDown");
        Assert.False(runner.IsDialogueRunning);

        // A click on a red-eyed person that walks leaves it walking.
        p = Spawn(2);
        p.RedEyes();
        p.gameObject.SendMessage("OnMouseDown");
        p.gameObject.SendMessage("OnMouseUp");
        Frames(1);
        Assert.True(p.isWalking);
    }

    [Fact]
    public void AngerIsClampedAndShown()
    {
        Person p = Spawn(3);
        // Anger +10 and -10 must land on the pools' ends, index 2 and index 0.
        p.AdjustAnger(10);
        Assert.Same(p.eyeBrows[2], p.eyeBrow.sprite);
        Assert.Same(p.mouthes[2], p.mouth.sprite);
        p.AdjustAnger(-10);
        Assert.Same(p.eyeBrows[0], p.eyeBrow.sprite);
        Assert.Same(p.mouthes[0], p.mouth.sprite);
    }

    [Fact]
    public void CalmPersonVotesYesOnceEach()
    {
        Person p = Spawn(4);
        Person q = Object.Instantiate(Object.FindObjectOfType<PersonHandler>().personPrefab, Vector2.zero, Quaternion.identity).GetComponent<Person>();
        Frames(1);
        GameController game = Object.FindObjectOfType<GameController>();
        // Anger -2 clamps to 0, which votes yes; q, made angrier, votes no.
        p.AdjustAnger(-2);
        p.Vote();
        q.AdjustAnger(1);
        q.Vote();
        Assert.True(game.votes[p.transform]);
        Assert.False(game.votes[q.transform]);
        p.AdjustAnger(1);
        p.Vote();
        Assert.False(game.votes[p.transform]);
        // Votes are keyed by transform, so p's second vote replaced its first.
        Assert.Equal(2, game.votes.Count);
    }
}
