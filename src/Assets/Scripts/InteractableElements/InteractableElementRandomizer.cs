/*
 * On Start, keeps one of the listed scene objects, picked at random from a list weighted by token
 * counts, and destroys every other object in that list.
 */
using Zenvarex.Helpers;
using System.Linq;
using UnityEngine;

public class InteractableElementRandomizer : MonoBehaviour
{
    [SerializeField] private ElementTokensPair[] choices;
    void Start()
    {
        // Repeats each object Tokens times, so tokens 3 and 1 give four entries, three of them the
        // first object.
        var choicesExpanded = choices.SelectMany((pair) => Enumerable.Repeat(pair.Instance, pair.Tokens)).ToList();
        var choice = choicesExpanded.ToArray().GetRandomFromArray();
        choicesExpanded.Where((go) => go != choice).ToList().ForEach((go) => Destroy(go));
    }

    [System.Serializable]
    struct ElementTokensPair
    {
        public GameObject Instance;
        public int Tokens;
    }
}
