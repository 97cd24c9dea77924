/*
 * Hides a stairs tilemap at Start. Once the player is within radius and holds at least one
 * "cowMilk" item, the tilemap is shown and faded in over one second, then this trigger destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenvarex.Entites.Player;
using UnityEngine.Tilemaps;
using System.Linq;

public class MilkTrigga : MonoBehaviour
{
    [SerializeField] private float radius;
    [SerializeField] private GameObject stairsTilemapGO;
    private Tilemap stairsTilemap;

    private bool triggered;

    private void Start()
    {
        stairsTilemap = stairsTilemapGO.GetComponent<Tilemap>();
        // The Tilemap reference is cached before the object is deactivated, so the fade can use it
        // later.
        stairsTilemapGO.SetActive(false);
    }
    private void Update()
    {
        if (triggered) return;
        if (Vector2.Distance(PlayerController.Instance.RigidBody.position, transform.position) <= radius
            && PlayerController.Instance.InventoryController.GetItemsWithID("cowMilk").Any())
        {
            // Setting this first stops Update from starting a second fade while the first one is
            // still running.
            triggered = true;
            StartCoroutine(Trigga());
        }
    }

    /// <summary>
    /// Opacity is elapsed / time, so with time 1 an elapsed time of 0.25 gives alpha 0.25. The loop
    /// exits before reaching 1, so the final alpha is set to 1 explicitly.
    /// </summary>
    IEnumerator LerpOpacity(float time)
    {
        float elapsedTime = 0f;
        while (elapsedTime < time)
        {
            var opacity = elapsedTime / time;
            var color = stairsTilemap.color;
            color.a = opacity;
            stairsTilemap.color = color;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        var lastFrameColor = stairsTilemap.color;
        lastFrameColor.a = 1;
        stairsTilemap.color = lastFrameColor;
    }

    private IEnumerator Trigga()
    {
        stairsTilemapGO.SetActive(true);
        // Waits for the fade to finish before destroying, because destroying the object would stop
        // the coroutines running on it.
        yield return StartCoroutine(LerpOpacity(1f));
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
