/*
 * Draws slow-motion stamina and cooldown as image fills scaled to at most 0.75, and tints the
 * stamina image from a gradient by its fraction.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlowMotionHUD : IController<SlowMotionHUD>
{
	public Image Stamina;
	public Image Cooldown;
	public Gradient StaminaColor;

	readonly float maxAmount = .75f;

	public override void Awake()
	{
		base.Awake(true);

		UpdateCooldown(0, 1);
		UpdateStamina(0, 1);
	}

	public void UpdateCooldown(float cooldown, float max)
	{
		// Example: cooldown 2 of max 4 gives fraction 0.5, so fill 0.375; values outside 0..max
		// clamp.
		Cooldown.fillAmount = Mathf.Lerp(0, maxAmount, Mathf.InverseLerp(0, max, cooldown));
	}

	public void UpdateStamina(float stamina, float max)
	{
		Stamina.fillAmount = Mathf.Lerp(0, maxAmount, Mathf.InverseLerp(0, max, stamina));
		Stamina.color = StaminaColor.Evaluate(Mathf.InverseLerp(0, max, stamina));
	}
}
