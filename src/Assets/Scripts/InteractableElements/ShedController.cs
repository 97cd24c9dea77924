/*
 * Interactable element whose interaction adds nothing beyond the base class behaviour.
 */
using Zenvarex.Entites.Player;

public class ShedController : InteractableElement
{
    protected override void OnInteraction(PlayerController player)
    {
        
    }
}
