using UnityEngine;

namespace Yarn.Unity;

/// <summary>
/// The conversation box. It stands over the person being talked to.
/// </summary>
public class DialogueUI : MonoBehaviour
{
    public Person focusPerson;

    public void SetFocusPerson(Person person)
    {
        focusPerson = person;
    }

    public void SetTalkPos(Vector2 position, Vector2 offset)
    {
        transform.position = position + offset;
    }
}
