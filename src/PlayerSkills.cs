/*
 * Tracks a level and XP for each skill. AddXP raises the level by one when XP reaches the curve's
 * value at the current level, and GetSkillLevel reads it.
 */
using UnityEngine;

public class PlayerSkills : MonoBehaviour
{
    public static PlayerSkills instance;

    public Skill[] skillsList;


    private void Awake()
    {
        instance = this;
    }


    void Start()
    {

    }

    public void AddXP(int _skillIndex, int _xp)
    {
        Skill skill = skillsList[_skillIndex];
        skill.skillCurrXP += _xp;

        // If the curve gives 100 at level 2, having 90 and adding 30 reaches level 3 with XP set
        // to 0; the extra 20 is dropped, and one call gains at most one level.
        if (skill.skillCurrXP >= skill.xpCurve.Evaluate(skill.skillLevel))
        {
            skill.skillLevel += 1;
            skill.skillCurrXP = 0;
        }
    }

    public int GetSkillLevel(int _skillGroup)
    {
        return skillsList[_skillGroup].skillLevel;
    }

    [System.Serializable]
    public class Skill
    {
        public string skillName;
        public AnimationCurve xpCurve;
        public int skillLevel;
        public int skillCurrXP;
    }
}
