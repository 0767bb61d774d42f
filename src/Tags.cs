/*
 * Tag names kept in one place for tag-based lookups.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public const string mainCamera = "MainCamera";
    public const string player = "Player";
    public const string gameController = "GameController";
}
