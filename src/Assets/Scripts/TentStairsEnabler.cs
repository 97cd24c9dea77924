/*
 * Waits for the tent on the same object to report it was slept in, then pauses one second. After
 * that it shows the hidden stairs tilemap, marks the player as at camp, reveals the inventory
 * button and sets the tutorial text. It then fades the stairs in over one second and disables
 * itself.
 */
using System.Collections;
using Zenvarex.Entites.Player;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TentStairsEnabler : MonoBehaviour
{
    [SerializeField] private GameObject stairsTilemapGO;

    [SerializeField] private TextMeshProUGUI tutorialManText;

    private GameObject inventoryButton;
    private Tilemap stairsTilemap;
    private TentController tent;

    /// <summary>
    /// This flag ensures the sequence starts only once, even though Slept stays true during the
    /// delay.
    /// </summary>
    private bool triggered;


    private void Start()
    {
        inventoryButton = InventoryButtonController.Instance.gameObject;
        tent = GetComponent<TentController>();
        stairsTilemap = stairsTilemapGO.GetComponent<Tilemap>();
        stairsTilemapGO.SetActive(false);
    }


    private void Update()
    {
        if (triggered) return;
        if (tent.Slept) {
            triggered = true;
            StartCoroutine(Trigga());
        }
    }


    private IEnumerator LerpOpacity(float time)
    {
        float elapsedTime = 0;

        while (elapsedTime < time) {
            // Alpha rises linearly; for example, 0.5 s into a 1 s fade gives 0.5. The loop can end
            // below 1, so alpha is forced to 1 afterwards.
            float value = elapsedTime / time;
            Color color = stairsTilemap.color;
            color.a = value;
            stairsTilemap.color = color;

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        Color final = stairsTilemap.color;
        final.a = 1;
        stairsTilemap.color = final;
    }


    private IEnumerator Trigga()
    {
        yield return new WaitForSeconds(1);

        stairsTilemapGO.SetActive(true);
        SetTutorialManText();
        yield return StartCoroutine(LerpOpacity(1));

        // Disabling the component stops Update once the sequence has finished.
        enabled = false;
    }


    private void SetTutorialManText()
    {
        PlayerController.Instance.IsAtCamp = true;
        inventoryButton.SetActive(true);
        tutorialManText.text = "You can open inventory using icon in left bottom part of screen\n"
            + "Then by clicking you can use it while on adventure, or send it to home when at camp\n"
            + "Cheese that is not in home will get worse over time";
    }
}
