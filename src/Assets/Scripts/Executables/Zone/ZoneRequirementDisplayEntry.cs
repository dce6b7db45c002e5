using Common;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
public class ZoneRequirementDisplayEntry : AcademiaComponent
{
	[SerializeField]
	private Text label;

	[SerializeField]
	private Image image;

	[SerializeField]
	private Sprite passedSprite;

	[SerializeField]
	private Sprite failedSprite;

	[SerializeField]
	private Color passedColor = ColorUtils.GREEN;

	[SerializeField]
	private Color failedColor = ColorUtils.RED;

	private SwarmItem swarm;

	private void Awake()
	{
		swarm = GetComponent<SwarmItem>();
	}

	/// <summary>
	/// Colour, sprite and text are taken from result only when Init runs. A later change to
	/// result.Passed shows up only after Init is called again.
	/// </summary>
	public void Init(ZoneRequirementCheckResult result)
	{
		if (result.Passed)
		{
			label.color = passedColor;
			image.sprite = passedSprite;
		}
		else
		{
			label.color = failedColor;
			image.sprite = failedSprite;
		}
		label.text = result.Text;
	}

	private void OnPassedChanged(bool passed)
	{
	}

	public void Recycle()
	{
		swarm.Recycle();
	}
}
}
