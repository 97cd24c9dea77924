/*
 * Describes one level chunk: its start and end points on the tile grid, its type, and its expected
 * completion time. It also holds one-shot actions that run when the player first passes its start
 * or end x. The Add methods combine actions into multicast delegates, and Update fires each batch
 * once and clears it. Actions added after that run the next time the condition holds.
 */
using Zenvarex.Entites.Player;
using UnityEngine;

public class LevelScript : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform endTransform;
    [SerializeField] private Transform startTransform;
    [SerializeField] private GameObject boundariesTilemap;
    [SerializeField] private LevelScriptExtension levelScriptExtension;
    [Header("Options")]
    [SerializeField] private bool spawnConnectorOnNextLevel;
    [SerializeField] private bool activateBoundariesOnEnd;

    [Header("Properties")]
    [SerializeField] private float expectedCompletionTime;
    [SerializeField] private LevelType levelType;
    [SerializeField] private LevelClimateType levelClimateType;
    private AdditionalLevelAction onEndActions;
    private AdditionalLevelAction onStartActions;

    /// <summary>
    /// The action gets the level as a parameter because field initializers cannot use this. It
    /// switches the boundaries object on, but the renderer disabled in Awake stays off.
    /// </summary>
    private readonly AdditionalLevelAction activateBoundaries = script =>
    {
        script.boundariesTilemap.SetActive(true);
    };

    public LevelType LevelType => levelType;
    public LevelClimateType LevelClimateType => levelClimateType;
    public LevelScriptExtension LevelScriptExtension => levelScriptExtension;
    public float ExpectedCompletionTime => expectedCompletionTime;
    public bool SpawnConnectorOnNextLevel => spawnConnectorOnNextLevel;

    //End position is of the last tile.
    //Generally use FloorToInt on positions when translating them.

    public void AddOnEndAction(AdditionalLevelAction action)
    {
        onEndActions += action;
    }

    public void AddOnStartAction(AdditionalLevelAction action)
    {
        onStartActions += action;
    }

    public Vector2Int GetStartPosition()
    {
        return Vector2Int.FloorToInt(startTransform.position);
    }

    public Vector2Int GetEndPosition()
    {
        return Vector2Int.FloorToInt(endTransform.position);
    }

    private void Awake()
    {
        // Boundaries start inactive and unrendered; only the optional end action reactivates the
        // object.
        boundariesTilemap.SetActive(false);
        boundariesTilemap.GetComponent<UnityEngine.Tilemaps.TilemapRenderer>().enabled = false;

        if (activateBoundariesOnEnd)
        {
            AddOnEndAction(activateBoundaries);
        }
    }

    private void Update()
    {
        if (onStartActions != null)
        {
            // Start and end are checked independently, so a player already past both fires both
            // batches in the same frame.
            if (PlayerController.Instance.RigidBody.position.x > GetStartPosition().x)
            {
                onStartActions.Invoke(this);
                onStartActions = null;

            }
        }

        if (onEndActions != null)
        {
            if (PlayerController.Instance.RigidBody.position.x > GetEndPosition().x)
            {
                onEndActions.Invoke(this);
                onEndActions = null;
            }
        }
    }
}

/// <summary>
/// Base for per-level add-ons. Subclasses set the OnNextLevel actions, and LevelManager attaches
/// the previous level's OnNextLevelEndActions to the level spawned after it. A subclass that
/// overrides Awake must call base.Awake to keep levelScript set.
/// </summary>
public abstract class LevelScriptExtension : MonoBehaviour
{
    protected LevelScript levelScript { get; private set; }
    public AdditionalLevelAction OnNextLevelEndActions { get; protected set; }
    public AdditionalLevelAction OnNextLevelStartActions { get; protected set; }

    protected virtual void Awake()
    {
        levelScript = GetComponent<LevelScript>();
    }
}
