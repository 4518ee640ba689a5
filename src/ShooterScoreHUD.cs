/*
 * Shows the shooter mode's hit and miss counts as plain numbers on two TextMeshPro labels.
 */
using TMPro;

public class ShooterScoreHUD : IController<ShooterScoreHUD>
{
	public TextMeshPro HitsText;
	public TextMeshPro MissesText;

	public void UpdateHits(int hits)
	{
		HitsText.text = hits.ToString();
	}

	public void UpdateMisses(int misses)
	{
		MissesText.text = misses.ToString();
	}
}
