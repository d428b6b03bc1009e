/*
 * Fills one row of an achievement list from an achievement record. It applies alternating row
 * shading, sets the icon, and fills two localized labels. Their content and tint depend on whether
 * the achievement is completed and, if not, whether it is hidden.
 */
using UnityEngine;

public class WbUIAchievementVisualization : MonoBehaviour
{
	public UISprite spriteAchievementIcon;
	public UISprite spriteBackground;
	public WbUILabel labelAchievementName;
	public WbUILabel labelAchievementDescription;

	public void init(WbAchievement achievementData, int achievementIndex)
	{
		// Even indices get twice the background alpha of odd ones (0.1875 against 0.09375), so
		// rows 0, 2, 4 are darker than rows 1, 3, 5, giving stripes.
		if (achievementIndex % 2 == 0) {
			spriteBackground.color = new Color(0f, 0f, 0f, 0.1875f);
		}
		else {
			spriteBackground.color = new Color(0f, 0f, 0f, 0.09375f);
		}
		if (achievementData.completed) {
			spriteAchievementIcon.spriteName = achievementData.sprite;
			spriteAchievementIcon.color = new Color(1f, 1f, 1f, 1f);
			labelAchievementName.setText(WbTextManager.getText(achievementData.title, false));
			labelAchievementDescription.setText(WbTextManager.getText(achievementData.achievedDescription, false));
			labelAchievementName.setColor(new Color(0f, 0f, 0f));
			labelAchievementDescription.setColor(new Color(0f, 0f, 0f));
		}
		else {
			spriteAchievementIcon.spriteName = achievementData.sprite;
			// An uncompleted achievement keeps its own icon but dims it to half grey at half
			// alpha, and its labels turn dark grey instead of black.
			spriteAchievementIcon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
			// A hidden, uncompleted achievement shows a generic localized title and a literal
			// "???" instead of its own title and description.
			if (achievementData.hidden) {
				labelAchievementName.setText(WbTextManager.getText("hiddenAchievementTitle", false));
				labelAchievementDescription.setText("???");
			}
			else {
				labelAchievementName.setText(WbTextManager.getText(achievementData.title, false));
				labelAchievementDescription.setText(WbTextManager.getText(achievementData.unachievedDescription, false));
			}
			labelAchievementName.setColor(new Color(0.25f, 0.25f, 0.25f));
			labelAchievementDescription.setColor(new Color(0.25f, 0.25f, 0.25f));
		}
		// Sizes the icon to its sprite's pixel size, then halves it.
		spriteAchievementIcon.MakePixelPerfect();
		spriteAchievementIcon.transform.localScale *= 0.5f;
	}
}
