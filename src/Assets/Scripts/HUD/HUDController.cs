using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that updates and sets UI components
/// </summary>
public class HUDController : MonoBehaviour
{
    [Header("Health Bar")]
    [SerializeField] private Slider healthBarSlider;
    [SerializeField] private Gradient healthBarGradient;
    [SerializeField] private Image healthBarFill;

    [Header("Hunger Bar")]
    [SerializeField] private Slider hungerBarSlider;
    [SerializeField] private Gradient hungerBarGradient;
    [SerializeField] private Image hungerBarFill;

    private void Start()
    {
        healthBarFill.color = healthBarGradient.Evaluate(1.0f);
        hungerBarFill.color = hungerBarGradient.Evaluate(1.0f);
    }

    /// <summary>
    /// Updates health bar value and shows change of the value through color changing 
    /// </summary>
    /// <param name="percentage">Percentage in range of 0 - 100</param>
    public void SetHealthValue(float percentage)
    {
        healthBarSlider.value = Mathf.Clamp(percentage, 0.0f, healthBarSlider.maxValue);

        healthBarFill.color = healthBarGradient.Evaluate(percentage / 100.0f);
    }

    /// <summary>
    /// Updates hunger bar value and shows change of the value through color changing 
    /// </summary>
    /// <param name="percentage">Percentage in range of 0 - 100</param>
    public void SetHungerValue(float percentage)
    {
        hungerBarSlider.value = Mathf.Clamp(percentage, 0.0f, hungerBarSlider.maxValue);

        hungerBarFill.color = hungerBarGradient.Evaluate(percentage / 100.0f);
    }
}
