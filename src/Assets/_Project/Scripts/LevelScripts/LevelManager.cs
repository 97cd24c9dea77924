/*
 * Builds an endless run of level chunks from prefabs. Each new level is picked by filtering
 * presets through a chain of constraints and is placed right after the previous level's end; the
 * oldest one is destroyed once the player's rigidbody is far enough past it. Tutorial mode instead
 * lays out a fixed list in order. The class also drives three light intensities from a day-cycle
 * value that falls with the player's hunger, loads scenes behind a crossfade, and exposes itself
 * through a static Instance that the constraint lambdas read. LevelPreset pairs a prefab with a
 * count of spawns since it was last used.
 */
using Zenvarex.Entites.Player;
using Zenvarex.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public static LevelManager Instance { get; private set; }

    [SerializeField] private Image crossfadeImage;
    [SerializeField] private Animator crossfadeAnimator;
    public Animator CrossfadeAnimator => crossfadeAnimator;
    [Header("Scene transition")]
    [SerializeField] private float sceneTransitionTime = 1f;
    public float SceneTransitionTime => sceneTransitionTime;


    [SerializeField] private int spawnDistance = 50;
    [SerializeField] private int despawnDistance = 50;
    [Header("Level spawning")]
    [SerializeField] private float timeBetweenCamps;
    [SerializeField] private MathZenvarex.Range targetedHeight;
    [Space]
    [SerializeField] private GameObject[] levelPrefabsArray;
    [SerializeField] private int levelBreakCounter = 10;
    [SerializeField] private Transform tilemapsRootObject;

    private LevelPreset[] levelPresetsArray;

    [Header("References")]
    [SerializeField] private Rigidbody2D rigidBody;

    [Header("Background")]
    [SerializeField] private ParallaxBackground[] backgroundLayerControllers;
    [SerializeField] private Sprite[] mountainsBackground;

    [Header("Day cycle")]
    [SerializeField] private float sleepingTransitionTime = 3f;

    [Space]
    [SerializeField] private Light2D globalLight;
    [SerializeField] private float maxLight = 0.9f;
    [SerializeField] private float minLight = 0.2f;

    [Space]
    [SerializeField] private Light2D backgroundLight;
    [SerializeField] private float maxBackgroundLight = 1f;
    [SerializeField] private float minBackgroundLight = .5f;

    [Space]
    [SerializeField] private Light2D entitesLight;
    [SerializeField] private float maxEntitesLight = 1f;
    [SerializeField] private float minEntitesLight = .7f;

    public float SleepingTransitionTime => sleepingTransitionTime;

    [Header("Tutorial")]
    [SerializeField] private bool isTutorial;
    [SerializeField] private GameObject[] tutorialLevelPrefabsArray;

    public bool IsTutorial => isTutorial;

    private LevelPreset[] tutorialLevelPresetsArray;

    #region Level Spawning


    /// <summary>
    /// Ordered oldest first; the last entry is the level new ones attach to, and several
    /// constraints read it, so they need at least one spawned level.
    /// </summary>
    public List<LevelScript> InstantiatedLevels { get; private set; } = new List<LevelScript>();

    /// <param name="constraints">An array of constraints which are being applied iteratively. If applying a constraint would leave no spawnable level, 
    /// that constraint is skipped and the levels from before applying it are kept for the following constraints.</param>
    private LevelPreset[] GetLevelsWithContraints(params LevelConstraint[] constraints)
    {
        //Init
        List<LevelPreset> levels = new List<LevelPreset>(isTutorial ? tutorialLevelPresetsArray : levelPresetsArray);
        // filteredList collects the survivors of the current constraint, and a null constraint
        // lets every level through. A constraint that would empty the pool is skipped, so earlier
        // constraints win over later ones; if every constraint empties it, the whole pool is
        // returned.
        List<LevelPreset> filteredList = new List<LevelPreset>();

        foreach (LevelConstraint constraint in constraints)
        {
            foreach (LevelPreset level in levels)
            {
                //Performs the checks
                if (constraint == null || constraint.Invoke(level.Prefab, level.Prefab.GetComponent<LevelScript>(), level))
                {
                    filteredList.Add(level);
                }
            }

            //If there is nothing left, the constraint is skipped
            if (filteredList.Count == 0) continue;

            // The survivors become the pool for the next constraint, and a fresh list is made so
            // the kept pool is not appended to on the next pass.
            levels = filteredList;
            filteredList = new List<LevelPreset>();
        }

        return levels.ToArray();
    }

    /// <summary>
    /// Field initializers cannot reference this, so these lambdas reach the manager through the
    /// static Instance set in Awake. SpawnLevel leaves the chosen preset at 1, so with
    /// levelBreakCounter 10 a preset passes only after nine other spawns. Early on nothing passes,
    /// so this check is skipped.
    /// </summary>
    private readonly LevelConstraint levelBreakCheck = new LevelConstraint((level, script, preset) =>
    {
        return preset.UsedAgoCounter >= Instance.levelBreakCounter;
    });

    //The level in the constraint is one which is yet not added to the Prefabs list
    private readonly LevelConstraint notStartCheck = new LevelConstraint((level, script, preset) =>
    {
        return !script.LevelType.HasFlag(LevelType.Home);
    });

    private readonly LevelConstraint yLevelCheck = new LevelConstraint((level, script, preset) =>
    {
        // Flat levels always pass; otherwise a level passes when it heads toward the target. For
        // example, a last end y of 10 and a target of 20 gives sign −1, so a rising level (+3)
        // passes and a falling one (−2) fails. Mathf.Sign returns 1 for 0, so exactly at the
        // target only falling levels pass.
        int diff = script.GetEndPosition().y - script.GetStartPosition().y;
        if (diff == 0)
        {
            return true;
        }

        // While an override is set it replaces the random range; without one, a new target is
        // drawn each time this check runs for a candidate.
        int target = Instance.targetedHeightOverride ?? Instance.targetedHeight.RandomInt();

        float diffSign = Mathf.Sign(diff);
        return diffSign != Mathf.Sign(Instance.InstantiatedLevels[^1].GetEndPosition().y - target);
    });

    private readonly LevelConstraint connectorCheck = new LevelConstraint((level, script, preset) =>
    {
        // Passes only connector levels when the last spawned level asks for a connector next, and
        // only non-connector levels otherwise.
        return Instance.InstantiatedLevels[^1].SpawnConnectorOnNextLevel == script.LevelType.HasFlag(LevelType.Connector);
    });

    private readonly LevelConstraint isStartCheck = new LevelConstraint((level, script, preset) =>
    {
        return script.LevelType.HasFlag(LevelType.Home);
    });

    private readonly LevelConstraint campCheck = new LevelConstraint((level, script, preset) =>
    {
        // With timeBetweenCamps 60 and 50 already accumulated, a 15-second candidate reaches 65
        // and passes only if it is a camp. A 5-second candidate reaches 55 and passes only if it
        // is not a camp.
        bool shouldBeSelected = Instance.expectedCompletionTimeFromLastCamp + script.ExpectedCompletionTime >= Instance.timeBetweenCamps;

        bool isCamp = script.LevelType.HasFlag(LevelType.Camp);

        return shouldBeSelected == isCamp;
    });



    /// <summary>
    /// Sum of expected completion times of levels spawned since the last camp; campCheck reads it
    /// before the next spawn.
    /// </summary>
    private float expectedCompletionTimeFromLastCamp;

    private void SpawnLevel(LevelPreset preset, Vector2Int position)
    {
        // Subtracting the prefab's start point places the new level so that its start lands
        // exactly on position.
        var levelScript = Instantiate(
            preset.Prefab,
            (Vector2)position - (Vector2)preset.Prefab.GetComponent<LevelScript>().GetStartPosition(),
            Quaternion.identity,
            tilemapsRootObject)
            .GetComponent<LevelScript>();
        // The chosen preset is zeroed and then incremented along with all the others, so it ends
        // at 1. Only the array for the current mode is touched.
        preset.UsedAgoCounter = 0;
        foreach (var level in isTutorial ? tutorialLevelPresetsArray : levelPresetsArray)
        {
            level.UsedAgoCounter++;
        }

        // The previous level's extension hands its OnNextLevelEndActions to this level. With no
        // previous level or no extension the argument is null, and combining a null delegate
        // leaves the chain unchanged.
        levelScript.AddOnEndAction(InstantiatedLevels.LastOrDefault()?.LevelScriptExtension?.OnNextLevelEndActions);

        if (levelScript.LevelType.HasFlag(LevelType.Camp))
        {
            expectedCompletionTimeFromLastCamp = 0;
        }
        else
        {
            expectedCompletionTimeFromLastCamp += levelScript.ExpectedCompletionTime;
        }

        InstantiatedLevels.Add(levelScript);
    }

    public void SpawnLevel(LevelPreset preset)
    {
        // One tile right of the previous level's last tile, so levels join without overlapping;
        // the very first level starts at (-1, 0).
        var position = InstantiatedLevels.Count != 0 ? InstantiatedLevels[^1].GetEndPosition() + new Vector2Int(1, 0) : new Vector2Int(-1, 0);
        SpawnLevel(preset, position);
    }

    public void SpawnLevel()
    {
        // Each constraint filters what the earlier ones left, so home levels are excluded before
        // anything else. The repeat gap, applied last, gives way whenever it would leave nothing.
        var levelPreset = GetLevelsWithContraints(
            notStartCheck,
            connectorCheck,
            campCheck,
            yLevelCheck,
            levelBreakCheck
            ).GetRandomFromArray();


        SpawnLevel(levelPreset);
    }



    private void DespawnOldestLevel()
    {
        if (InstantiatedLevels.Count == 0) return;

        Destroy(InstantiatedLevels[0].gameObject);
        InstantiatedLevels.RemoveAt(0);
        InstantiatedLevels.TrimExcess();
    }

    #endregion Level Spawning

    #region Height

    /// <summary>
    /// Sets a temporary target that yLevelCheck uses instead of the random range; a target equal to
    /// the current end height changes nothing. If the watcher is already running, only the target
    /// and direction change, and it reads them again each frame.
    /// </summary>
    private void SetHeightOverrideTarget(int height)
    {
        var lastHeight = InstantiatedLevels[^1].GetEndPosition().y;
        if (lastHeight == height)
        {
            return;
        }

        targetedHeightOverride = height;

        if (lastHeight < height)
        {
            targetedHeightOverrideDirection = 1;
        }
        else
        {
            targetedHeightOverrideDirection = -1;
        }

        if (!targetedHeightOverrideDisablerRunning)
            StartCoroutine(DisableHeightOverrideWhenAchieved());
    }

    private bool targetedHeightOverrideDisablerRunning;
    private int targetedHeightOverrideDirection = 1;
    private int? targetedHeightOverride;
    /// <summary>
    /// Checks once per frame until the last level's end y reaches or passes the target in the
    /// recorded direction. It then clears the override so targets come from the range again.
    /// </summary>
    private IEnumerator DisableHeightOverrideWhenAchieved()
    {
        targetedHeightOverrideDisablerRunning = true;
        while (
            targetedHeightOverrideDirection == 1 ? InstantiatedLevels[^1].GetEndPosition().y < targetedHeightOverride
            : InstantiatedLevels[^1].GetEndPosition().y > targetedHeightOverride)

        {
            yield return null;
        }

        targetedHeightOverrideDisablerRunning = false;
        targetedHeightOverride = null;
    }

    #endregion
    ///<param name="sceneIndex">Index the scene so that the method actually works</param>
    public void LoadScene(int sceneIndex)
    {
        // The tutorial is marked done on any scene load started from tutorial mode.
        if (isTutorial)
        {
            PersistentDataManager.Instance.TutorialDone = true;
        }

        StartCoroutine(LoadSceneCoroutine(sceneIndex));
    }

    private IEnumerator LoadSceneCoroutine(int sceneIndex)
    {
        // The crossfade starts first, and the load waits sceneTransitionTime so the animation can
        // play; WaitForSeconds counts scaled time.
        crossfadeAnimator.SetTrigger("Transition");

        yield return new WaitForSeconds(sceneTransitionTime);

        SceneManager.LoadScene(sceneIndex);
    }

    #region Day Cycle

    private float dayCycleTime = 1.0f;

    private void RefreshDayCycleLight()
    {
        // Maps 0–1 linearly onto min–max: with the defaults, a dayCycleTime of 0.5 gives 0.5 ×
        // (0.9 − 0.2) + 0.2 = 0.55.
        float targetLight = dayCycleTime * (maxLight - minLight) + minLight;
        globalLight.intensity = targetLight;

        float backgroundTargetLight = dayCycleTime * (maxBackgroundLight - minBackgroundLight) + minBackgroundLight;
        backgroundLight.intensity = backgroundTargetLight;

        float entitesTargetLight = dayCycleTime * (maxEntitesLight - minEntitesLight) + minEntitesLight;
        entitesLight.intensity = entitesTargetLight;


    }

    public void SetDayCycleTime(float time)
    {
        // This is the only path that can raise the value, because the per-frame update only lowers
        // it.
        dayCycleTime = Mathf.Clamp01(time);
        RefreshDayCycleLight();
    }

    private void DecreaseDayCycleTime()
    {
        // Keeps the lower of the current value and the hunger ratio. At 30 of 100 hunger, 0.5
        // drops to 0.3 and stays there even when hunger rises again.
        dayCycleTime = Mathf.Clamp01(Mathf.Min(dayCycleTime, PlayerController.Instance.CurrentHunger / PlayerController.Instance.MaxHunger));
    }
    #endregion Day Cycle

    #region Background

    //Takes the array of backround sprites corresponding to the index and assigns it to the background layer 
    private void ChangeBackground(Sprite[] sprites)
    {
        // sprites[i] goes to layer i, so sprites needs at least as many entries as there are
        // layers.
        for (int i = 0; i < backgroundLayerControllers.Length; i++)
        {
            backgroundLayerControllers[i].ChangeSprite(sprites[i]);
        }
    }

    #endregion Background

    private void Awake()
    {
        // Every preset starts at a counter of 0. This runs before the singleton check, so a
        // duplicate manager still builds its arrays.
        levelPresetsArray = levelPrefabsArray.Select(
            (i) =>
            {
                return new LevelPreset(i, 0);
            }).ToArray();

        tutorialLevelPresetsArray = tutorialLevelPrefabsArray.Select(
            (i) =>
            {
                return new LevelPreset(i, 0);
            }).ToArray();

        // A second instance logs a warning and leaves Instance pointing at the first.
        if (Instance != null)
        {
            Debug.LogWarning("There should not be more than one instance of LevelManager");
            return;
        }
        Instance = this;
    }

    private void Start()
    {
        if (!isTutorial)
        {
            // If no home level exists, isStartCheck is skipped and any preset can open the run.
            SpawnLevel(GetLevelsWithContraints(isStartCheck).GetRandomFromArray());
        }
        else
        {
            SpawnLevel(tutorialLevelPresetsArray[0]);
            // Slicing drops the spawned preset, so the array keeps only tutorial levels still to
            // place, and SpawnLevel's counter loop touches only those.
            tutorialLevelPresetsArray = tutorialLevelPresetsArray[1..];
        }
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Update()
    {
        DecreaseDayCycleTime();
        RefreshDayCycleLight();

        // Guards the [0] and [^1] lookups below.
        if (InstantiatedLevels.Count > 0)
        {
            if (isTutorial)
            {
                //Track progress
                if (tutorialLevelPresetsArray.Length > 0)
                {
                    // Places one tutorial level per frame until the list is empty, so the whole
                    // track is laid out within its first frames, whatever the player's position.
                    SpawnLevel(tutorialLevelPresetsArray[0]);
                    tutorialLevelPresetsArray = tutorialLevelPresetsArray[1..];

                }
            }
            else
            {
                // With despawnDistance 50 and the oldest level ending at x 100, that level is
                // destroyed once the player passes x 150. At most one level is removed and one
                // added per frame.
                if (rigidBody.position.x - despawnDistance > InstantiatedLevels[0].GetEndPosition().x)
                {
                    DespawnOldestLevel();
                }
                // With spawnDistance 50 and the last level ending at x 200, a new level is added
                // once the player passes x 150.
                if (rigidBody.position.x + spawnDistance > InstantiatedLevels[^1].GetEndPosition().x)
                {
                    SpawnLevel();
                }
            }
        }
    }
}

[Serializable]
public class LevelPreset
{
    public GameObject Prefab;
    /// <summary>
    /// Number of spawns since this preset was last chosen; it is set only from code.
    /// </summary>
    [HideInInspector] public int UsedAgoCounter;
    public LevelPreset(GameObject prefab, int usedAgoCounter)
    {
        Prefab = prefab;
        UsedAgoCounter = usedAgoCounter;
    }
}
