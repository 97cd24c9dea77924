/*
 * Single on-screen tooltip driven through static methods: callers register a text delegate with
 * SetText and toggle it with Show and Hide. Each frame, Update evaluates the delegate again, sizes
 * the background to the rendered text plus padding, and places the tooltip at the pointer, clamped
 * inside the canvas.
 */
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;

public class TooltipScript : MonoBehaviour
{
    public const string AccentColor = @"#00FF00";

    private static TooltipScript instance;

    [SerializeField] private Camera mainCamera;
    [SerializeField] private RectTransform canvasRect;
    [SerializeField] private RectTransform backgroundTransform;
    [SerializeField] private RectTransform parentTransform;
    [SerializeField] private TextMeshProUGUI textMeshPro;

    private DynamicTooltip currentDynamicTooltip;
    private void Awake()
    {
        // A second instance only logs a warning and keeps the existing static reference, so the
        // Hide call below acts on the first instance.
        if (instance != null)
        {
            Debug.LogWarning("There should not be more than one TooltipScript instance");
        }
        else
        {
            instance = this;
        }

        Hide();
    }
    private void OnDestroy()
    {
        instance = null;
    }

    public static void Hide()
    {
        instance.parentTransform.gameObject.SetActive(false);
    }
    public static void Show()
    {
        instance.parentTransform.gameObject.SetActive(true);
    }
    public static void SetText(DynamicTooltip dynamicTooltip)
    {
        instance.currentDynamicTooltip = dynamicTooltip;
    }

    private void Update()
    {
        // A null delegate gives an empty string, so the text is cleared rather than left stale.
        textMeshPro.SetText(currentDynamicTooltip?.Invoke() ?? "");
        // Forces the rebuild so GetRenderedValues measures this frame's text rather than the
        // previous frame's.
        textMeshPro.ForceMeshUpdate();

        Vector2 paddingSize = new Vector2(24f, 8f);
        Vector2 textSize = textMeshPro.GetRenderedValues() + paddingSize;
        backgroundTransform.sizeDelta = textSize;

        Vector3 mousePosition = Pointer.current.position.ReadValue();
        Vector2 anchoredPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvasRect, mousePosition, mainCamera, out anchoredPosition);

        // The box extends right and down from the pointer, so x is capped at the canvas half-width
        // minus the box width: a canvas 1920 wide and a box 300 wide give x in [-960, 660].
        anchoredPosition.x = Mathf.Clamp(
            anchoredPosition.x,
            -(canvasRect.rect.width / 2f),
            (canvasRect.rect.width / 2f) - backgroundTransform.rect.width);

        // Likewise the lowest y leaves room for the box height below the point.
        anchoredPosition.y = Mathf.Clamp(
            anchoredPosition.y,
            -(canvasRect.rect.height / 2f) + backgroundTransform.rect.height,
            (canvasRect.rect.height / 2f));

        parentTransform.localPosition = anchoredPosition;
    }
}
