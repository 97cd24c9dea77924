/*
 * Waits for the player to come within radius of this object. It then hides the before canvas and
 * slides the before object to its offset spot, slides the after object from its offset spot into
 * its placed position, shows the after canvas and destroys itself. Awake records the placed
 * positions before Start moves after to its offset spot, so that order is required.
 */
using System.Collections;
using Zenvarex.Entites.Player;
using UnityEngine;

// Moves before to after
public class TutoiralManTeleporter : MonoBehaviour
{
    [SerializeField] private GameObject before;
    [SerializeField] private GameObject after;

    [SerializeField] private GameObject beforeCanvas;
    [SerializeField] private GameObject afterCanvas;

    [SerializeField] private float radius;

    [SerializeField] private Vector2 offsetBefore = new(0, -3);
    [SerializeField] private Vector2 offsetAfter = new(0, -3);

    private Vector2 positionBefore;
    private Vector2 positionAfter;

    private Vector2 positionOffsettedBefore;
    private Vector2 positionOffsettedAfter;

    private bool triggered;


    private void Awake()
    {
        positionBefore = before.transform.position;
        positionOffsettedBefore = positionBefore + offsetBefore;

        positionAfter = after.transform.position;
        positionOffsettedAfter = positionAfter + offsetAfter;
    }


    private void Start()
    {
        after.transform.position = positionOffsettedAfter;
        afterCanvas.SetActive(false);
    }


    private void Update()
    {
        // The flag stops a second coroutine from starting during the frames before the object is
        // destroyed.
        if (triggered) return;
        Vector2 playerPosition = PlayerController.Instance.RigidBody.position;
        if (Vector2.Distance(playerPosition, transform.position) <= radius) {
            triggered = true;
            StartCoroutine(Trigga());
        }
    }


    private IEnumerator LerpPosition(Transform transform, Vector3 startPosition, Vector3 endPosition, float time)
    {
        float elapsedTime = 0;

        while (elapsedTime < time) {
            float value = elapsedTime / time;
            // This is a sine ease-out. Halfway through, value is sin(pi/4), about 0.71, so the
            // motion is fast at first and slows near the end.
            value = Mathf.Sin(value * Mathf.PI * 0.5f);
            transform.position = Vector3.Lerp(startPosition, endPosition, value);

            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // The loop can stop before value reaches 1, so the end position is set exactly here.
        transform.position = endPosition;
    }


    private IEnumerator Trigga()
    {
        beforeCanvas.SetActive(false);

        // Each move waits for the previous one to finish, so the two 0.3-second slides run one
        // after the other.
        yield return StartCoroutine(
            LerpPosition(before.transform, positionBefore, positionOffsettedBefore, 0.3f)
        );

        yield return StartCoroutine(
            LerpPosition(after.transform, positionOffsettedAfter, positionAfter, 0.3f)
        );

        afterCanvas.SetActive(true);

        Destroy(this.gameObject);
    }


    private void OnDrawGizmos()
    {
        Gizmos.color = Color.cyan;
        Gizmos.DrawWireSphere(this.transform.position, this.radius);
    }
}
