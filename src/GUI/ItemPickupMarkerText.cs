/*
 * Spawns a TextMeshPro label from a prefab under a parent and destroys its object once
 * OnAnimationEnd is invoked.
 */
using TMPro;
using UnityEngine;

public class ItemPickupMarkerText : MonoBehaviour
{
    public static void Spawn(string text, GameObject prefab, Transform root)
    {
        GameObject obj = Instantiate(prefab, root, false);
        obj.GetComponent<TextMeshProUGUI>().text = text;
    }

    public void OnAnimationEnd()
    {
        Destroy(gameObject);
    }
}
