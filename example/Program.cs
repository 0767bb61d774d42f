/*
 * Builds in code the scene the game runs in, loads it through Engine.Load, then plays it. The
 * scene holds a controller with PersonHandler and GameController, two markers at x = -5 and 5, and
 * a dialogue object. The Person prefab is built too, but it is kept out of the scene. Main steps
 * frames, then finds the Person that those frames added. It prints that person's parts and its
 * position each second, then clicks it, reports the conversation, and checks whether the person
 * stays put.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Yarn.Unity;
using Object = UnityEngine.Object;

/// <summary>
/// Does the engine's part: builds in code the objects that the game's scene holds, then runs it.
/// </summary>
public static class Example
{
    /// <summary>
    /// Frame length in seconds; Run repeats frames of this length until about one second of game
    /// time has passed per printed line.
    /// </summary>
    private const float step = 0.02f;

    /// <summary>
    /// Blank placeholder sprites, named after their pool.
    /// </summary>
    private static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            // Names end in the index, e.g. mouth0 to mouth2, so a test can tell which entry of a
            // pool a renderer shows from the last character.
            sprites[i] = new Sprite { name = name + i };
        }
        return sprites;
    }

    /// <summary>
    /// Person's fields for its eleven part renderers.
    /// </summary>
    private static IEnumerable<FieldInfo> PartFields() => typeof(Person).GetFields().Where(field => field.FieldType == typeof(SpriteRenderer));

    /// <summary>
    /// The eleven part renderers of a person, by field name.
    /// </summary>
    public static IEnumerable<(string, SpriteRenderer)> Parts(Person person) =>
        PartFields().Select(field => (field.Name, (SpriteRenderer)field.GetValue(person)));

    public static void LoadScene()
    {
        GameObject controller = new GameObject("GameController") { tag = Tags.gameController };
        PersonHandler handler = controller.AddComponent<PersonHandler>();
        controller.AddComponent<GameController>();
        // Every public List<Sprite> field of PersonHandler gets two sprites named after it, e.g. a
        // field x gets x0 and x1.
        foreach (FieldInfo field in typeof(PersonHandler).GetFields())
        {
            if (field.FieldType == typeof(List<Sprite>))
            {
                field.SetValue(handler, new List<Sprite>(Sprites(field.Name, 2)));
            }
        }
        handler.dialogueNames = new List<string> { "Alice", "Bob" };

        // Engine.Load is not given the prefab, so it gets no Awake, Start or Update; only copies
        // made by Object.Instantiate join the scene.
        GameObject prefab = new GameObject("Person");
        prefab.AddComponent<Animator>();
        Person person = prefab.AddComponent<Person>();
        foreach (FieldInfo field in PartFields())
        {
            // Instantiate repoints these fields at the copy's own renderers.
            field.SetValue(person, prefab.AddComponent<SpriteRenderer>());
        }
        person.redEyes = new Sprite { name = "redEyes" };
        person.eyeBrows = Sprites("eyeBrow", 3);
        person.mouthes = Sprites("mouth", 3);
        handler.personPrefab = prefab;

        GameObject left = new GameObject("leftestPoint");
        left.transform.position = new Vector2(-5, 0);
        GameObject right = new GameObject("rightestPoint");
        right.transform.position = new Vector2(5, 0);
        GameObject dialogue = new GameObject("Dialogue");
        dialogue.AddComponent<DialogueRunner>();
        dialogue.AddComponent<DialogueUI>();
        // Load replaces the scene and clears coroutines, then sends Awake in this order; Start
        // waits for the first Frame.
        Engine.Load(controller, left, right, dialogue);
    }

    private static void Run(Person person, int seconds)
    {
        for (int s = 1; s <= seconds; s++)
        {
            for (int i = 0; i < 1 / step; i++)
            {
                Engine.Frame(step);
            }
            Vector3 p = person.transform.position;
            Console.WriteLine($"{s} s: at ({p.x:F2}, {p.y:F2}), walking: {person.isWalking}");
        }
    }

    public static void Main()
    {
        LoadScene();
        // Frame walks a snapshot of the scene, so an object added during one frame gets Start only
        // on the next.
        Engine.Frame(step);
        Engine.Frame(step);
        Person person = Object.FindObjectOfType<Person>();
        Console.WriteLine("Spawned " + person.dialogueName);
        foreach ((string part, SpriteRenderer renderer) in Parts(person))
        {
            Console.WriteLine($"  {part}: {renderer.sprite.name}");
        }
        Run(person, 6);

        person.gameObject.SendMessage("OnMouseDown");
        person.gameObject.SendMessage("OnMouseUp");
        DialogueUI box = Object.FindObjectOfType<DialogueUI>();
        Vector3 at = box.transform.position;
        Console.WriteLine($"Clicked: conversation at node {Object.FindObjectOfType<DialogueRunner>().CurrentNodeName}, " +
            $"box focuses on {box.focusPerson.dialogueName} and stands at ({at.x:F2}, {at.y:F2})");
        // The conversion drops z, and == compares x and y exactly, so any movement prints False.
        Vector2 before = person.transform.position;
        Run(person, 3);
        Console.WriteLine("Stays where it was: " + ((Vector2)person.transform.position == before));
    }
}
