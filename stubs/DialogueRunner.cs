// A plain stand-in for Yarn Spinner's DialogueRunner, which no registry here serves. It runs no Yarn
// script (the project has none): it only keeps which node's conversation is running.
using UnityEngine;

namespace Yarn.Unity;

public class DialogueRunner : MonoBehaviour
{
    public string CurrentNodeName;
    public bool IsDialogueRunning;

    public void StartDialogue(string startNode)
    {
        CurrentNodeName = startNode;
        IsDialogueRunning = true;
        Debug.Log("Dialogue starts at " + startNode);
    }

    public void Stop()
    {
        IsDialogueRunning = false;
    }
}
